namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A custom action that belongs to one profile (listed under Custom Actions).
    /// </summary>
    public class ProfileAction : Action
    {
        /// <summary>
        /// A new, fresh custom action named "New Action", with a new ID and empty press and release lists.
        /// </summary>
        public ProfileAction()
        {
            Name = new global::Localization.LString("{5d0b8b57-2f43-4d55-9a43-4c1f7c0a3e21}", "New Action").Translated;
            State = ActionStateEnum.ProfileAction;
            IsFresh = true;
        }
    }
}
