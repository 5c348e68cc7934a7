using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class MasterProfile
    {
        public MasterProfile(Guid profileId, Guid deviceId) { }

        public List<string> ActivationApps { get; set; }

        public void CreateCopy()
        {
            throw new NotImplementedException();
        }

        public static Guid CreateCopy(Guid profileId, Guid deviceId, ref string name)
        {
            throw new NotImplementedException();
        }

        public static IxreRia.BLManager.Entities.MasterProfile CreateMasterProfile(Guid deviceId)
        {
            throw new NotImplementedException();
        }

        public static bool Delete(Guid id)
        {
            throw new NotImplementedException();
        }

        public static byte[] Export(Guid id)
        {
            throw new NotImplementedException();
        }

        public static List<IxreRia.BLManager.ProfileInfoStruct> GetMasterProfilesForConnectedDevices()
        {
            throw new NotImplementedException();
        }

        public Guid ID { get; set; }

        public static bool Import(byte[] data, out Guid id)
        {
            throw new NotImplementedException();
        }

        public bool IsLeftClickPresentInMapping { get; set; }

        public string Name { get; set; }

        public IxreRia.BLManager.Entities.Profile Profile { get; set; }

        public bool Save()
        {
            throw new NotImplementedException();
        }

        public void SetActive(bool userInteraction = false)
        {
            throw new NotImplementedException();
        }

        public IxreRia.BLManager.Entities.ProfileStateEnum State { get; set; }
    }
}
