using System.Collections.Generic;

namespace torneTec.Veos.Libraries.VeosCore.Components
{
    /// <summary>
    /// A component of an executable application.
    /// </summary>
    public class ApplicationComponent
    {
        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the descriptions of the component's variables, by variable name.
        /// </summary>
        public IDictionary<string, string> VariableDescriptions { get; set; } = new Dictionary<string, string>();
    }
}
