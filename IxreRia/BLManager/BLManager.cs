using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager
{
    public static class BLManager
    {
        public static event Action<uint> ApexLayerChanged;

        public static IxreRia.CommunicationsManager.CommunicationsManager.CommunicationsManager ComsManager { get; set; }

        public static List<IxreRia.BLManager.DeviceInfoStruct> ConnectedDevices { get; set; }

        public static event Action<uint> DALMERALayerChanged;

        public static void GetHighestPriorityConnectedDevice(IxreRia.BLManager.DeviceFamilyEnum family)
        {
            throw new NotImplementedException();
        }

        public static string GetUniqueMasterProfileName(string name, int maxLength)
        {
            throw new NotImplementedException();
        }

        public static bool IsD3Connected { get; set; }

        public static bool IsFreeConnected { get; set; }

        public static bool IsGUIVisible { get; set; }

        public static bool IsShiftBaseConnected()
        {
            throw new NotImplementedException();
        }

        public static bool IsWoWConnected { get; set; }

        public static bool IsZboardBaseConnected()
        {
            throw new NotImplementedException();
        }

        public static event Action<uint> IXNORIXLayerChanged;

        public static event Action<uint> LORVETIALayerChanged;

        public static Dictionary<int, string> MLGProfileNames { get; set; }

        public static event Action<uint> MSIGEColorLayerChanged;

        public static event Action<uint> MSIGEMonoLayerChanged;

        public static event Action OnOfferToSaveEvent;

        public static event Action OnReloadDeviceListEvent;

        public static event Action<bool> OnReloadMappingsEvent;

        public static event Action OnReloadProfileCategoriesPanelEvent;

        public static event Action<IxreRia.BLManager.Entities.Action, bool> OnSelectActionEvent;

        public static event Action<IxreRia.BLManager.Entities.Mapping> OnSelectHotSpotEvent;

        public static event Func<string, IxreRia.Utils.WPFMessageBoxResult> OnShowResultMessageBoxFromOtherThreadEvent;

        public static event Func<string, IxreRia.Utils.WPFMessageBoxButtons, IxreRia.Utils.WPFMessageBoxImage, IxreRia.Utils.WPFMessageBoxResult> OnShowResultMessageBoxFromOtherThreadEvent2;

        public static event Action<IxreRia.BLManager.SkinRequestEnum> OnSkinRequest;

        public static IEnumerable<KeyValuePair<int, string>> PELRAVELRegions { get; set; }

        public static Dictionary<string, ISSPlugin.ISSDevicePlugin> Plugins { get; set; }

        public static void RefreshPELRAVELRegionsTranslations()
        {
            throw new NotImplementedException();
        }

        public static void RefreshSSERegionsTranslations()
        {
            throw new NotImplementedException();
        }

        public static event EventHandler RequestApexRawFWUpdate;

        public static event Action<int> RequestRegionInput;

        public static Dictionary<int, string> SenseiProfileNames { get; set; }

        public static IEnumerable<KeyValuePair<int, string>> SSERegions { get; set; }

        public static IxreRia.BLManager.Entities.MasterProfile UserProfile { get; set; }

        public static event Action WoWWirelessBatteryStateChanged;
    }
}
