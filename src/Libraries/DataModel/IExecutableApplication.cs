using System;
using System.Collections.Generic;

using torneTec.Veos.Libraries.VeosCore.Components;

namespace torneTec.Veos.Libraries.DataModel
{
    /// <summary>
    /// This interface describes an executable application, made of its components.
    /// </summary>
    public interface IExecutableApplication
    {
        /// <summary>
        /// Gets the unique identifier of the application.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the file system identifier of the application.
        /// </summary>
        string FileSystemIdentifier { get; }

        /// <summary>
        /// Gets the components defined in the application.
        /// </summary>
        IList<ApplicationComponent> Components { get; }
    }
}
