using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Profile
    {
        public List<IxreRia.BLManager.Entities.Action> Actions { get; set; }

        public Dictionary<int, string> Alternators { get; set; }

        public List<IxreRia.BLManager.Entities.CustomTrigger> CustomTriggers { get; set; }

        public IxreRia.BLManager.Entities.Device Device { get; set; }

        public Guid DeviceID { get; set; }

        public void DownloadContentFromSensei(uint onBoardProfileId)
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Color? GetApexKeyColor(int layout, int page, int hid)
        {
            throw new NotImplementedException();
        }

        public List<IxreRia.BLManager.Entities.Action> GetCustomActions()
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Color? GetGEColorKeyColor(int layout, int page, int hid)
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Color? GetGEMonoKeyColor(int layout, int page, int hid)
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Color? GetGSKeyColor(int layout, int page, int hid)
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Color? GetGT70KeyColor(int layout, int page, int hid)
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Color? GetGT72KeyColor(int layout, int page, int hid)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, string> GetHotKeyAlternators()
        {
            throw new NotImplementedException();
        }

        public List<IxreRia.BLManager.Entities.Action> GetMacroActions()
        {
            throw new NotImplementedException();
        }

        public List<IxreRia.BLManager.Entities.Mapping> GetMappings(int layer)
        {
            throw new NotImplementedException();
        }

        public Guid GetMirroredMappingID(Guid mappingId)
        {
            throw new NotImplementedException();
        }

        public List<IxreRia.BLManager.Entities.Action> GetSingleKeyKeyboardActions()
        {
            throw new NotImplementedException();
        }

        public List<IxreRia.BLManager.Entities.Action> GetSingleKeyMouseActions()
        {
            throw new NotImplementedException();
        }

        public string GetUniqueActionName(string name, Guid actionId, int maxLength)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, IxreRia.BLManager.Entities.Mappings> HotKeyLayers { get; set; }

        public Guid ID { get; set; }

        public bool IfCanBeInGameMode { get; set; }

        public bool IfCanBeLeftHanded { get; set; }

        public bool IsInGameMode { get; set; }

        public bool IsLeftHanded { get; set; }

        public Dictionary<int, IxreRia.BLManager.Entities.Mappings> Layers { get; set; }

        public Guid ProfileID { get; set; }

        public void ReloadProfile()
        {
            throw new NotImplementedException();
        }

        public static void RenameProfile(Guid id, string name)
        {
            throw new NotImplementedException();
        }

        public void ResetAction(IxreRia.BLManager.Entities.Action action)
        {
            throw new NotImplementedException();
        }

        public void ResetMapping(IxreRia.BLManager.Entities.Mapping mapping)
        {
            throw new NotImplementedException();
        }

        public object Settings { get; set; }

        public IxreRia.BLManager.Entities.Mapping UpdateMapping(ref IxreRia.BLManager.Entities.Mapping mapping)
        {
            throw new NotImplementedException();
        }

        public void UploadContentToSensei(uint onBoardProfileId)
        {
            throw new NotImplementedException();
        }
    }
}
