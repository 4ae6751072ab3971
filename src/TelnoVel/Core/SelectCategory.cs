using Obberen.Core;

namespace TelnoVel.Core {
    /// <summary>
    /// A category of searches, as the main window offers it when a hotkey is added.
    /// </summary>
    public class SelectCategory {
        public string Name { get; set; }
        public HotkeyCategory[] Searches { get; set; }
        public string Icon { get; set; }

        public SelectCategory(string name, HotkeyCategory[] searches, string icon) {
            this.Name = name;
            this.Searches = searches;
            this.Icon = icon;
        }
    }
}
