/*
 * Holds the five boolean switches that the persistence manager reads; a new instance has all of
 * them false.
 */
namespace torneTec.Veos.Components.PersistenceManager
{
    /// <summary>
    /// Persistence settings, all off by default.
    /// </summary>
    public class PersistenceOptions : IPersistenceOptions
    {
        /// <inheritdoc />
        public bool PerformValidation { get; set; }

        /// <inheritdoc />
        public bool SuppressMessages { get; set; }

        /// <inheritdoc />
        public bool ResetOptionsAfterExecution { get; set; }

        /// <inheritdoc />
        public bool OpenSimulationApplicationExternally { get; set; }

        /// <inheritdoc />
        public bool UpdateVariableDescriptions { get; set; }

        /// <inheritdoc />
        public void Reset()
        {
            // Sets every switch back to false, including ResetOptionsAfterExecution itself, so
            // after one reset the manager stops resetting until that flag is set again.
            PerformValidation = false;
            SuppressMessages = false;
            ResetOptionsAfterExecution = false;
            OpenSimulationApplicationExternally = false;
            UpdateVariableDescriptions = false;
        }
    }
}
