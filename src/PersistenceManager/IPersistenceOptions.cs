namespace torneTec.Veos.Components.PersistenceManager
{
    /// <summary>
    /// Persistence settings
    /// </summary>
    public interface IPersistenceOptions
    {
        /// <summary>
        /// Restore default values.
        /// </summary>
        void Reset();

        /// <summary>
        /// Perform also validations when saving and restoring persisted projects.
        /// </summary>
        bool PerformValidation { get; set; }

        /// <summary>
        /// Suppress message handling - messages will be omitted but one exception is thrown in every non success case.
        /// Please note: this also applies on validations
        /// </summary>
        bool SuppressMessages { get; set; }

        /// <summary>
        /// After every persist or restore process the settings should be reset.
        /// </summary>
        bool ResetOptionsAfterExecution { get; set; }

        /// <summary>
        /// Open the simulation application after restore process.
        /// </summary>
        bool OpenSimulationApplicationExternally { get; set; }

        /// <summary>
        /// Allow updating of Variable Descriptions when Opening OSA file
        /// </summary>
        bool UpdateVariableDescriptions { get; set; }
    }
}
