using System.Threading;

namespace Obberen.Util {
    public static class InstanceControl {

        private static Mutex mutex;

        /// <summary>
        /// Attempts to lock the process to single use.
        /// </summary>
        public static bool Lock() {
            try {
                mutex = Mutex.OpenExisting("IC_Obberen");
                return false;
            } catch {
                // Ignore any exceptions.
            }
            bool created;
            mutex = new Mutex(false, "IC_Obberen", out created);
            return created;
        }
    }
}
