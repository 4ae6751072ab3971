/*
 * Holds two small data types. Profile pairs a file path with its bare file name. Tutorial is a
 * name/URL pair, and its BuildTutorials method reads the tutorial list from the XML stored in the
 * registry value "Help".
 */
using System;
using System.Windows.Forms;
using Obberen;
using TelnoVel;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;

namespace TelnoVel {
    class Profile {
        public string Path {
            get;
            set;
        }
        public string Filename {
            get;
            set;
        }
        public Profile(string path) {
            this.Path = path;
            // For a path such as C:\Profiles\work.xml, Filename is "work", since both the
            // directory and the extension are dropped.
            this.Filename = System.IO.Path.GetFileNameWithoutExtension(path);
        }
    }
    class Tutorial {
        public string Name { get; set; }
        public string URL { get; set; }

        public Tutorial(string name, string url) {
            this.Name = name;
            this.URL = url;
        }

        public static ObservableCollection<Tutorial> BuildTutorials() {
            ObservableCollection<Tutorial> tutorials = new ObservableCollection<Tutorial>();

            using (MemoryStream ms = new MemoryStream((byte[])Obberen.Util.RegistryManager.Read("Help") )) {
                using (XmlReader reader = XmlReader.Create(ms)) {

                    while (!reader.EOF) {
                        try {
                            // Each Tutorial element gives one entry from its Name and URL
                            // attributes, read by name. When ReadToFollowing returns false the
                            // loop ends at EOF. An exception is logged and stops the scan, keeping
                            // the tutorials read so far.
                            if (reader.ReadToFollowing("Tutorial")) {
                                reader.MoveToAttribute("Name");
                                string tutName = reader.Value;
                                reader.MoveToAttribute("URL");
                                string tutURL = reader.Value;

                                tutorials.Add( new Tutorial( tutName, tutURL ) );
                                
                            }
                        }
                        catch (Exception ex) {
                            CrashLog.WriteLog(ex);
                            break;
                        }
                    }
                }
            }
            return tutorials;
        }
    }
}
