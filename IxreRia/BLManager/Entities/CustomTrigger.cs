using System;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A trigger defined by a device plug-in (its trigger editor fills <see cref="TriggerData"/>) with the action list it runs.
    /// </summary>
    public class CustomTrigger
    {
        /// <summary>
        /// The actions the trigger runs.
        /// </summary>
        public IxreRia.Actions.ActionList Action { get; set; }

        /// <summary>
        /// ID of the trigger.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Name of the trigger.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The plug-in's trigger data.
        /// </summary>
        public object TriggerData { get; set; }

        /// <summary>
        /// The profile the trigger belongs to.
        /// </summary>
        internal Profile Parent { get; set; }

        /// <summary>
        /// Undoes the edits: name, data and actions as stored in the profile. A trigger that was never stored is
        /// emptied (Action and TriggerData null).
        /// </summary>
        public void ResetCustomTrigger()
        {
            CustomTrigger stored = Parent != null ? Parent.GetStoredCustomTrigger(ID) : null;
            if (stored != null)
            {
                Name = stored.Name;
                TriggerData = stored.TriggerData;
                Action = stored.Action;
            }
            else
            {
                Action = null;
                TriggerData = null;
            }
        }
    }
}
