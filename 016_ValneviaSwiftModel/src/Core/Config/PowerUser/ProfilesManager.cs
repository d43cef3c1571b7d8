/*
 * Keeps power user profiles in a list that is loaded from an XML file once, at construction. The
 * whole file is rewritten after each Add and after each Remove that finds its profile. The public
 * constructor points at a fixed file under the user's application data, and the internal one takes
 * any path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Valnevia.Swift.Model.Core.Config.PowerUser
{
    /// <summary>
    /// A named set of parameters (their DLMS addresses) the power user shows.
    /// </summary>
    public class Profile
    {
        public Profile(string name, IEnumerable<string> parametersId)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            // Copies the ids, so later changes to the caller's sequence do not alter the profile.
            Filter = (parametersId ?? throw new ArgumentNullException(nameof(parametersId))).ToArray();
        }

        public string Name { get; }

        /// <summary>Addresses of the profile's parameters.</summary>
        public IReadOnlyList<string> Filter { get; }
    }

    /// <summary>
    /// Power user profiles, kept in PowerUserProfiles.xml in the user's application data.
    /// </summary>
    internal class ProfilesManager : IProfilesManager
    {
        private readonly string _fileName;
        private readonly List<Profile> _profiles = new List<Profile>();

        public ProfilesManager()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Valnevia", "Swift", "PowerUserProfiles.xml"))
        {
        }

        internal ProfilesManager(string fileName)
        {
            _fileName = fileName;
            if (File.Exists(_fileName))
            {
                // A Profile element without a Name attribute gives a null name, so Profile's
                // constructor throws and construction of the manager fails.
                _profiles.AddRange(XDocument.Load(_fileName).Root.Elements("Profile")
                    .Select(p => new Profile((string)p.Attribute("Name"), p.Elements("Parameter").Select(e => e.Value))));
            }
        }

        public IEnumerable<Profile> Profiles => _profiles;

        public Profile Add(string name, IEnumerable<string> parametersId)
        {
            var profile = new Profile(name, parametersId);
            _profiles.Add(profile);
            Save();
            return profile;
        }

        public void Remove(Profile profile)
        {
            // Removal compares references, since Profile does not override Equals; a profile not
            // in the list leaves the file untouched.
            if (_profiles.Remove(profile))
                Save();
        }

        private void Save()
        {
            // Creates the folder first, because the first save may come before the folder exists.
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            new XDocument(new XElement("Profiles", _profiles.Select(p =>
                new XElement("Profile", new XAttribute("Name", p.Name), p.Filter.Select(f => new XElement("Parameter", f))))))
                .Save(_fileName);
        }
    }
}
