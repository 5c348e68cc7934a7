using System;
using System.Collections.Generic;
using System.Linq;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A profile as the user sees it: one name, state (default or user profile) and set of programs that activate it,
    /// over every device, with one part per device; <see cref="Profile"/> is the part of the device it was loaded for.
    /// User profiles are stored in ConfigClass.DataFolder/Profiles/ (one file per master profile); default profiles
    /// come from the device definitions and are read-only.
    /// </summary>
    public class MasterProfile
    {
        /// <summary>
        /// Stored master profile this one was copied from (its parts go into the copy when it is first saved).
        /// </summary>
        private Guid copiedFrom;

        /// <summary>
        /// Loads the part of a device of a profile: the stored master profile with that ID, else the default profile
        /// with that ID; a master without a part for the device gets one with the device's default content (stored
        /// by Save). An unknown ID gives a new (unsaved) user profile of <paramref name="deviceId"/> with that ID.
        /// </summary>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="deviceId">ID of the device (Guid.Empty or an unknown device: a stored profile's first part, a
        /// default profile's own device)</param>
        /// <exception cref="ArgumentException">the profile is unknown and so is the device</exception>
        public MasterProfile(Guid profileId, Guid deviceId)
        {
            Device device = Device.Find(deviceId) != null ? new Device(deviceId) : null;
            MasterProfileFile master = ProfileStore.Read(profileId) ?? DefaultMaster(profileId, device);
            if (master == null)
            {
                master = NewMaster(new Device(deviceId));
                master.ID = profileId;
            }
            Load(master, device != null ? device.ID : Guid.Empty);
        }

        private MasterProfile(MasterProfileFile master, Guid deviceId)
        {
            Load(master, deviceId);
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
        /// A new user profile (not stored yet) with a part for a device: the device's default keys and settings,
        /// named "New Profile".
        /// </summary>
        public static IxreRia.BLManager.Entities.MasterProfile CreateMasterProfile(Guid deviceId)
        {
            return new MasterProfile(NewMaster(new Device(deviceId)), deviceId);
        }

        /// <summary>
        /// Makes this profile a new user profile: a new ID and a name no other profile has. Save stores it with the
        /// parts of every device of the profile it was copied from.
        /// </summary>
        public void CreateCopy()
        {
            if (State != ProfileStateEnum.Default && ProfileStore.Exists(ID))
            {
                copiedFrom = ID;
            }
            ID = Guid.NewGuid();
            Profile.ID = ID;
            Name = UniqueName(Name, ID);
            State = ProfileStateEnum.Profile;
        }

        /// <summary>
        /// Stores a copy of a profile (every part) under a new ID.
        /// </summary>
        /// <param name="profileId">profile to copy</param>
        /// <param name="deviceId">the device selected</param>
        /// <param name="name">name wanted for the copy; gets the stored name (made unique among the profiles)</param>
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
        /// Deletes a stored user profile with the parts of every device; false for a default or unknown profile.
        /// </summary>
        public static bool Delete(Guid id)
        {
            if (!ProfileStore.Delete(id))
            {
                return false;
            }
            ProfileStore.ForgetActive(id);
            return true;
        }

        /// <summary>
        /// The bytes of a profile file (.ssf) of a stored profile (every part) or a default profile (the part of its
        /// device).
        /// </summary>
        /// <exception cref="ArgumentException">no such profile</exception>
        public static byte[] Export(Guid id)
        {
            MasterProfileFile master = ProfileStore.Read(id) ?? DefaultMaster(id, null);
            if (master == null)
            {
                throw new ArgumentException("No profile " + id, "id");
            }
            return ProfileStore.SerializeMaster(master);
        }

        /// <summary>
        /// Stores an exported profile as a user profile: under a new ID when its ID is taken, with a name no other
        /// profile has. The parts of unknown devices are left out. False when the bytes are no profile file or no
        /// part is of a known device.
        /// </summary>
        /// <param name="data">bytes of a profile file (.ssf)</param>
        /// <param name="id">ID of the stored profile</param>
        public static bool Import(byte[] data, out Guid id)
        {
            id = Guid.Empty;
            try
            {
                MasterProfileFile master = ProfileStore.DeserializeMaster(data);
                master.Parts.RemoveAll(p => Device.Find(p.DeviceID) == null);
                if (master.Parts.Count == 0)
                {
                    return false;
                }
                if (master.ID == Guid.Empty || ProfileStore.Exists(master.ID) || Device.FindByDefaultProfile(master.ID) != null)
                {
                    master.ID = Guid.NewGuid();
                }
                master.Name = UniqueName(master.Name, master.ID);
                master.State = ProfileStateEnum.Profile;
                ProfileStore.Write(master);
                id = master.ID;
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile import failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The default profiles of the connected devices (BLManager.ConnectedDevices) and every stored user profile,
        /// each once; empty while no device is known.
        /// </summary>
        public static List<IxreRia.BLManager.ProfileInfoStruct> GetMasterProfilesForConnectedDevices()
        {
            List<ProfileInfoStruct> profiles = new List<ProfileInfoStruct>();
            List<DeviceInfoStruct> connected = IxreRia.BLManager.BLManager.ConnectedDevices;
            if (connected == null)
            {
                return profiles;
            }
            foreach (Guid deviceId in connected.Select(d => d.ID).Distinct())
            {
                Device device = Device.Find(deviceId);
                if (device != null)
                {
                    profiles.AddRange(device.DefaultProfiles.Where(p => !profiles.Any(i => i.ID == p.ID))
                        .Select(p => new ProfileInfoStruct { ID = p.ID, Name = p.Name, State = ProfileStateEnum.Default }).ToList());
                }
            }
            profiles.AddRange(ProfileStore.ReadHeaders().Select(s => new ProfileInfoStruct { ID = s.ID, Name = s.Name, State = ProfileStateEnum.Profile }));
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
        /// Stores the part of this device (mappings of every layer and hot-key layer, custom actions, custom triggers,
        /// settings, modes) and the name and programs of the master profile, keeping the parts of the other devices.
        /// A default profile is read-only: false (CreateCopy first). False also when it cannot be written (logged).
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
                MasterProfileFile master = ProfileStore.Read(ID) ?? (copiedFrom != Guid.Empty ? ProfileStore.Read(copiedFrom) : null) ?? new MasterProfileFile();
                master.ID = ID;
                master.Name = Name;
                master.State = State;
                master.ActivationApps = ActivationApps != null ? new List<string>(ActivationApps) : new List<string>();
                ProfileFile part = Profile.ToFile();
                byte[] data = ProfileStore.Serialize(part);
                master.SetPart(part);
                ProfileStore.Write(master);
                copiedFrom = Guid.Empty;
                Profile.MarkSaved(data);
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile " + ID + " not saved: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Makes this the active profile of the device of its part: records it (and as the last selected profile)
        /// and, while the engine talks to the devices, sends the part's settings to the device.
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

        /// <summary>
        /// Takes the name, state and programs of <paramref name="master"/> and its part of a device (of Guid.Empty: its
        /// first part); a missing part is made of the device's default content.
        /// </summary>
        private void Load(MasterProfileFile master, Guid deviceId)
        {
            ProfileFile part = master.Part(deviceId);
            if (part == null)
            {
                part = DefaultContent(new Device(deviceId));
                part.ID = master.ID;
            }
            ID = master.ID;
            Name = master.Name ?? string.Empty;
            State = master.State == ProfileStateEnum.Default ? ProfileStateEnum.Default : ProfileStateEnum.Profile;
            ActivationApps = master.ActivationApps != null ? new List<string>(master.ActivationApps) : new List<string>();
            Profile = new Profile(new Device(part.DeviceID), part) { Master = this };
        }

        /// <summary>
        /// A default profile of the device definitions as a master profile with the part of <paramref name="device"/>
        /// (null: of the definition's own device): the definition's keys on its own device, the device's default
        /// content on another. Null when no definition has that default profile.
        /// </summary>
        private static MasterProfileFile DefaultMaster(Guid profileId, Device device)
        {
            Device owner = Device.FindByDefaultProfile(profileId);
            if (owner == null)
            {
                return null;
            }
            DefaultProfileDefinition definition = owner.DefaultProfiles.First(p => p.ID == profileId);
            device = device ?? owner;
            DefaultProfileDefinition own = device.DefaultProfiles.FirstOrDefault(p => p.ID == profileId);
            ProfileFile part = own != null ? NewPart(device) : DefaultContent(device);
            if (own != null)
            {
                Profile.AddDefaultKeys(part, device, own);
            }
            MasterProfileFile master = new MasterProfileFile { ID = profileId, Name = definition.Name, State = ProfileStateEnum.Default };
            master.Parts.Add(part);
            return master;
        }

        /// <summary>
        /// A new user profile with a part of a device made of its default content.
        /// </summary>
        private static MasterProfileFile NewMaster(Device device)
        {
            MasterProfileFile master = new MasterProfileFile
            {
                ID = Guid.NewGuid(),
                Name = new global::Localization.LString("{b1202b78-be95-4563-9323-6337c77c16c5}", "New Profile").Translated,
                State = ProfileStateEnum.Profile
            };
            master.Parts.Add(DefaultContent(device));
            return master;
        }

        /// <summary>
        /// The default content of a device: its default settings and the keys of its first default profile.
        /// </summary>
        private static ProfileFile DefaultContent(Device device)
        {
            ProfileFile part = NewPart(device);
            DefaultProfileDefinition definition = device.DefaultProfiles.FirstOrDefault();
            if (definition != null)
            {
                Profile.AddDefaultKeys(part, device, definition);
            }
            return part;
        }

        /// <summary>
        /// A part of a device with its default settings and its keys' default keys.
        /// </summary>
        private static ProfileFile NewPart(Device device)
        {
            ProfileFile part = new ProfileFile { DeviceID = device.ID };
            Type settingsType = device.SettingsType != null ? typeof(MasterProfile).Assembly.GetType(device.SettingsType) : null;
            if (settingsType != null)
            {
                part.Settings = ObjectData.From(Activator.CreateInstance(settingsType));
            }
            return part;
        }

        /// <summary>
        /// The name made unique among the profiles the GUI lists other than <paramref name="profileId"/>.
        /// </summary>
        internal static string UniqueName(string name, Guid profileId)
        {
            return ProfileStore.UniqueName(name, ProfileStore.ProfileNames().Where(n => n.Key != profileId).Select(n => n.Value), 100);
        }
    }
}
