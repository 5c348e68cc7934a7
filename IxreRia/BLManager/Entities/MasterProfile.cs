using System;
using System.Collections.Generic;
using System.Linq;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A profile of one device as the user sees it: name, state (default or user profile), the programs that
    /// activate it and its content (<see cref="Profile"/>). User profiles are stored in ConfigClass.DataFolder/Profiles/;
    /// default profiles come from the device definitions and are read-only.
    /// </summary>
    public class MasterProfile
    {
        /// <summary>
        /// Loads a profile: the stored user profile with that ID, else the default profile with that ID; an unknown ID
        /// gives a new (unsaved) user profile of <paramref name="deviceId"/> with that ID.
        /// </summary>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="deviceId">ID of the device (a stored or default profile keeps its own device)</param>
        /// <exception cref="ArgumentException">the profile is unknown and so is the device</exception>
        public MasterProfile(Guid profileId, Guid deviceId)
        {
            ProfileFile file = ProfileStore.Read(profileId) ?? DefaultProfile(profileId, deviceId);
            if (file == null)
            {
                file = NewProfile(new Device(deviceId));
                file.ID = profileId;
            }
            Load(file);
        }

        private MasterProfile(ProfileFile file)
        {
            Load(file);
        }

        /// <summary>
        /// Programs (file names or paths) whose start activates the profile.
        /// </summary>
        public List<string> ActivationApps { get; set; }

        /// <summary>
        /// ID of the profile.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// True when a base-layer key runs the left mouse button.
        /// </summary>
        public bool IsLeftClickPresentInMapping
        {
            get { return Profile.Layers[0].Any(m => m.Action != null && !m.Action.IsDeleted && m.Action.PressesKey(KeyNames.MousePage, 1)); }
        }

        /// <summary>
        /// Name of the profile.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The content of the profile.
        /// </summary>
        public IxreRia.BLManager.Entities.Profile Profile { get; set; }

        /// <summary>
        /// Default (read-only), Profile (stored user profile) or UserState (a new user profile).
        /// </summary>
        public IxreRia.BLManager.Entities.ProfileStateEnum State { get; set; }

        #region Store

        /// <summary>
        /// A new user profile (not stored yet) of a device: the device's default keys and settings, named "New Profile".
        /// </summary>
        public static IxreRia.BLManager.Entities.MasterProfile CreateMasterProfile(Guid deviceId)
        {
            return new MasterProfile(NewProfile(new Device(deviceId)));
        }

        /// <summary>
        /// Makes this profile a new user profile: a new ID and a name no other profile of the device has. Save stores it.
        /// </summary>
        public void CreateCopy()
        {
            ID = Guid.NewGuid();
            Profile.ID = ID;
            Name = UniqueName(Name, Profile.DeviceID, ID);
            State = ProfileStateEnum.Profile;
        }

        /// <summary>
        /// Stores a copy of a profile under a new ID.
        /// </summary>
        /// <param name="profileId">profile to copy</param>
        /// <param name="deviceId">its device</param>
        /// <param name="name">name wanted for the copy; gets the stored name (made unique among the device's profiles)</param>
        /// <returns>ID of the copy</returns>
        public static Guid CreateCopy(Guid profileId, Guid deviceId, ref string name)
        {
            MasterProfile profile = new MasterProfile(profileId, deviceId);
            profile.Name = name ?? profile.Name;
            profile.CreateCopy();
            if (!profile.Save())
            {
                throw new InvalidOperationException("The copy of profile " + profileId + " was not stored.");
            }
            name = profile.Name;
            return profile.ID;
        }

        /// <summary>
        /// Deletes a stored user profile; false for a default or unknown profile.
        /// </summary>
        public static bool Delete(Guid id)
        {
            ProfileFile file = ProfileStore.Read(id);
            if (file == null || !ProfileStore.Delete(id))
            {
                return false;
            }
            if (ProfileStore.GetActive(file.DeviceID) == id)
            {
                ProfileStore.SetActive(file.DeviceID, Guid.Empty);
            }
            return true;
        }

        /// <summary>
        /// The bytes of a profile file (.ssf) of a stored or default profile.
        /// </summary>
        /// <exception cref="ArgumentException">no such profile</exception>
        public static byte[] Export(Guid id)
        {
            ProfileFile file = ProfileStore.Read(id) ?? DefaultProfile(id, Guid.Empty);
            if (file == null)
            {
                throw new ArgumentException("No profile " + id, "id");
            }
            return ProfileStore.Serialize(file);
        }

        /// <summary>
        /// Stores an exported profile as a user profile: under a new ID when its ID is taken, with a name no other
        /// profile of its device has. False when the bytes are no profile file or its device is unknown.
        /// </summary>
        /// <param name="data">bytes of a profile file (.ssf)</param>
        /// <param name="id">ID of the stored profile</param>
        public static bool Import(byte[] data, out Guid id)
        {
            id = Guid.Empty;
            try
            {
                ProfileFile file = ProfileStore.Deserialize(data);
                if (Device.Find(file.DeviceID) == null)
                {
                    return false;
                }
                if (file.ID == Guid.Empty || ProfileStore.Exists(file.ID) || Device.FindByDefaultProfile(file.ID) != null)
                {
                    file.ID = Guid.NewGuid();
                }
                file.Name = UniqueName(file.Name, file.DeviceID, file.ID);
                file.State = ProfileStateEnum.Profile;
                ProfileStore.Write(file);
                id = file.ID;
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile import failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The default and stored user profiles of every connected device (BLManager.ConnectedDevices).
        /// </summary>
        public static List<IxreRia.BLManager.ProfileInfoStruct> GetMasterProfilesForConnectedDevices()
        {
            List<ProfileInfoStruct> profiles = new List<ProfileInfoStruct>();
            List<DeviceInfoStruct> connected = IxreRia.BLManager.BLManager.ConnectedDevices;
            if (connected == null)
            {
                return profiles;
            }
            List<ProfileFile> stored = ProfileStore.ReadHeaders();
            foreach (Guid deviceId in connected.Select(d => d.ID).Distinct())
            {
                Device device = Device.Find(deviceId);
                if (device != null)
                {
                    profiles.AddRange(device.DefaultProfiles.Select(p => new ProfileInfoStruct { ID = p.ID, Name = p.Name, State = ProfileStateEnum.Default }));
                }
                profiles.AddRange(stored.Where(s => s.DeviceID == deviceId).Select(s => new ProfileInfoStruct { ID = s.ID, Name = s.Name, State = ProfileStateEnum.Profile }));
            }
            return profiles;
        }

        /// <summary>
        /// The recorded active profile of a device (Guid.Empty when none was activated).
        /// </summary>
        public static Guid GetActiveProfileID(Guid deviceId)
        {
            return ProfileStore.GetActive(deviceId);
        }

        /// <summary>
        /// Stores the profile (name, programs, mappings of every layer and hot-key layer, custom actions, custom
        /// triggers, settings, modes). A default profile is read-only: false (CreateCopy first). False also when it
        /// cannot be written (logged).
        /// </summary>
        public bool Save()
        {
            if (State == ProfileStateEnum.Default)
            {
                return false;
            }
            try
            {
                State = ProfileStateEnum.Profile;
                Profile.MarkSaved(ProfileStore.Write(Profile.ToFile()));
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile " + ID + " not saved: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Makes this the active profile of its device: records it (and as the last selected profile) and, while the
        /// engine talks to the devices, sends its settings to the device.
        /// </summary>
        /// <param name="userInteraction">true when the user chose the profile</param>
        public void SetActive(bool userInteraction = false)
        {
            ProfileStore.SetActive(Profile.DeviceID, ID);
            UserSettings.LastSelectedProfile = ID;
            if (IxreRia.BLManager.BLManager.ComsManager != null)
            {
                IxreRia.BLManager.BLManager.ComsManager.ApplyProfile(Profile.Device.PhysicalID, ID, Profile.Settings);
            }
        }

        #endregion

        private void Load(ProfileFile file)
        {
            Device device = new Device(file.DeviceID);
            ID = file.ID;
            Name = file.Name ?? string.Empty;
            State = file.State == ProfileStateEnum.Default ? ProfileStateEnum.Default : ProfileStateEnum.Profile;
            ActivationApps = file.ActivationApps ?? new List<string>();
            Profile = new Profile(device, file) { Master = this };
        }

        /// <summary>
        /// The file of a default profile (of <paramref name="deviceId"/>, else of any device), or null.
        /// </summary>
        private static ProfileFile DefaultProfile(Guid profileId, Guid deviceId)
        {
            Device device = null;
            try
            {
                device = deviceId != Guid.Empty && Device.Find(deviceId) != null ? new Device(deviceId) : null;
            }
            catch (ArgumentException)
            {
            }
            if (device == null || !device.DefaultProfiles.Any(p => p.ID == profileId))
            {
                device = Device.FindByDefaultProfile(profileId);
            }
            if (device == null)
            {
                return null;
            }
            DefaultProfileDefinition definition = device.DefaultProfiles.First(p => p.ID == profileId);
            ProfileFile file = NewProfile(device);
            file.ID = profileId;
            file.Name = definition.Name;
            file.State = ProfileStateEnum.Default;
            Profile.AddDefaultKeys(file, device, definition);
            return file;
        }

        /// <summary>
        /// A new user profile of a device with its default keys and settings.
        /// </summary>
        private static ProfileFile NewProfile(Device device)
        {
            ProfileFile file = new ProfileFile
            {
                ID = Guid.NewGuid(),
                DeviceID = device.ID,
                Name = new global::Localization.LString("{b1202b78-be95-4563-9323-6337c77c16c5}", "New Profile").Translated,
                State = ProfileStateEnum.Profile
            };
            Type settingsType = device.SettingsType != null ? typeof(MasterProfile).Assembly.GetType(device.SettingsType) : null;
            if (settingsType != null)
            {
                file.Settings = ObjectData.From(Activator.CreateInstance(settingsType));
            }
            return file;
        }

        /// <summary>
        /// The name made unique among the profiles of a device other than <paramref name="profileId"/>.
        /// </summary>
        private static string UniqueName(string name, Guid deviceId, Guid profileId)
        {
            return ProfileStore.UniqueName(name, ProfileStore.ProfileNames(deviceId).Where(n => n.Key != profileId).Select(n => n.Value), 100);
        }
    }
}
