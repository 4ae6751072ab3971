/*
 * Reads the XML stored in the registry value "Categories" and builds one SelectCategory per
 * Category element, holding the HotkeyCategory name/URL pairs found inside it. The outer reader
 * jumps from one Category element to the next. A subtree reader walks only that element's
 * children, so a Search entry is attached only to the category that contains it. An exception is
 * written to the crash log and ends the scan, so the caller gets the categories completed before
 * the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

namespace Obberen.Core
{
    class HotkeyCategories
    {
        public static List<TelnoVel.Core.SelectCategory> BuildCategories()
        {
            List<TelnoVel.Core.SelectCategory> categories = new List<TelnoVel.Core.SelectCategory>();

            using (MemoryStream ms = new MemoryStream((byte[])Obberen.Util.RegistryManager.Read("Categories")))
            {
                using (XmlReader reader = XmlReader.Create(ms))
                {

                    while (!reader.EOF)
                    {
                        try
                        {
                            // ReadToFollowing returns false once no Category element remains,
                            // which leaves the reader at EOF and ends the while loop.
                            if (reader.ReadToFollowing("Category"))
                            {
                                List<HotkeyCategory> hotkeyCategories = new List<HotkeyCategory>();
                                reader.MoveToAttribute("Name");
                                var catName = reader.Value;
                                reader.MoveToAttribute("Icon");
                                var catIcon = reader.Value;
                                // Reading attributes leaves the reader on an attribute node.
                                // MoveToContent moves it back to the element, which is where
                                // ReadSubtree must start.
                                reader.MoveToContent();
                                XmlReader inner = reader.ReadSubtree();
                                while (inner.Read())
                                {
                                    if (inner.Name == "Search")
                                    {
                                        // The name and URL are taken by position, not by attribute
                                        // name: the first attribute is the name and the second is
                                        // the URL, so attribute order in the XML matters.
                                        inner.MoveToFirstAttribute();
                                        string vname = inner.Value;
                                        inner.MoveToNextAttribute();
                                        string hurl = inner.Value;
                                        hotkeyCategories.Add(new HotkeyCategory(vname, hurl));
                                    }
                                }
                                TelnoVel.Core.SelectCategory cat = new TelnoVel.Core.SelectCategory(catName, hotkeyCategories.ToArray(), catIcon);
                                categories.Add(cat);
                            }
                        }
                        catch (Exception ex)
                        {
                            CrashLog.WriteLog(ex);
                            break;
                        }
                    }
                }
            }
            return categories;
        }
    }

    public class HotkeyCategory
    {
        public string Name { get; set; }
        public string URL { get; set; }

        public HotkeyCategory(string name, string url)
        {
            this.Name = name;
            this.URL = url;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
