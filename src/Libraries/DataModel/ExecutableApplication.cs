using System;
using System.Collections.Generic;

using torneTec.Veos.Libraries.VeosCore.Components;

namespace torneTec.Veos.Libraries.DataModel
{
    /// <summary>
    /// An executable application, made of its components.
    /// </summary>
    public class ExecutableApplication : IExecutableApplication
    {
        /// <summary>
        /// Initialize the application with no components.
        /// </summary>
        /// <param name="id">The unique identifier of the application.</param>
        /// <param name="fileSystemIdentifier">The file system identifier of the application.</param>
        public ExecutableApplication(Guid id, string fileSystemIdentifier)
        {
            Id = id;
            FileSystemIdentifier = fileSystemIdentifier;
        }

        /// <inheritdoc />
        public Guid Id { get; }

        /// <inheritdoc />
        public string FileSystemIdentifier { get; }

        /// <inheritdoc />
        public IList<ApplicationComponent> Components { get; } = new List<ApplicationComponent>();
    }
}
