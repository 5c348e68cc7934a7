namespace IxreRia.Devices
{
    public static class FREEPresets
    {
        /// <summary>
        /// Maps the gamepad's stick directions of the profile's base layer by a preset (0 the default keys, 1 arrow keys
        /// on the left stick and W A S D on the right stick, 2 W A S D on both with 1-4 when pressed); the remapped
        /// mappings are marked dirty. Another preset number, or no profile, changes nothing.
        /// </summary>
        public static void RemapByPreset(IxreRia.BLManager.Entities.Profile profile, int preset)
        {
            if (profile != null)
            {
                profile.ApplyFreePreset(preset);
            }
        }
    }
}
