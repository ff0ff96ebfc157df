using System;
using System.ComponentModel;
using System.IO;

using torneTec.Veos.Components.PersistenceManager;
using torneTec.Veos.Components.PersistenceManager.Exceptions;

using torneTec.Veos.Libraries.DataModel;
using torneTec.Veos.Libraries.VeosCore.Components;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

namespace torneTec.Veos.Components
{
    /// <summary>
    /// This interface describes the Persistence Manager (PSPM)
    /// </summary>
    public interface IPersistenceManager
    {
        /// <summary>
        /// Gets the current persistence settings.
        /// </summary>
        IPersistenceOptions Settings { get; }

        /// <summary>
        /// Create and return a new instance of <see cref="IPersistenceOptions"/>.
        /// </summary>
        /// <returns>Modifiable <see cref="IPersistenceOptions"/> object.</returns>
        IPersistenceOptions CreateNewPersistenceSettings();

        /// <summary>
        /// Apply the specified settings to the <see cref="Settings"/>.
        /// </summary>
        /// <param name="settings">The <see cref="IPersistenceOptions"/> object which contains the new settings.</param>
        void ApplySettings(IPersistenceOptions settings);

        /// <summary>
        /// Load a persistence archive.
        /// </summary>
        /// <param name="osaFilePath">Full file path of the persistence archive.</param>
        /// <returns>The loaded <see cref="IExecutableApplication"/> instance, never null.</returns>
        /// <exception cref="PersistenceManagerException">Thrown in case of internal errors, e.g. misconfiguration.</exception>
        /// <exception cref="PersistVersionNotSupportedException">Thrown when the version of the archive is not supported.</exception>
        /// <exception cref="VeosArchiveLoadException">Thrown when the content of the archive is not valid.</exception>
        /// <exception cref="ArgumentException">Thrown in case of missing file name.</exception>
        /// <exception cref="FileNotFoundException">Thrown when the persistence archive cannot be found at specific path.</exception>
        IExecutableApplication LoadArchive(string osaFilePath);

        /// <summary>
        /// Load a persistence archive.
        /// </summary>
        /// <param name="osaFilePath">Full file path of the persistence archive.</param>
        /// <param name="onProgressChanged">Lightweight event handler to signal client about loading progress. It is called from inside the worker thread and shouldn't change a UI control. Use <see cref="System.Windows.Threading.Dispatcher.Invoke(Delegate, System.Windows.Threading.DispatcherPriority, object[])"/> to update a UI control.</param>
        /// <returns>The loaded <see cref="IExecutableApplication"/> instance, never null.</returns>
        /// <exception cref="PersistenceManagerException">Thrown in case of internal errors, e.g. misconfiguration.</exception>
        /// <exception cref="PersistVersionNotSupportedException">Thrown when the version of the archive is not supported.</exception>
        /// <exception cref="VeosArchiveLoadException">Thrown when the content of the archive is not valid.</exception>
        /// <exception cref="ArgumentException">Thrown in case of missing file name.</exception>
        /// <exception cref="FileNotFoundException">Thrown when the persistence archive cannot be found at specific path.</exception>
        IExecutableApplication LoadArchive(string osaFilePath, EventHandler<ProgressChangedEventArgs> onProgressChanged);

        /// <summary>
        /// Save the specified application to a persistence archive at specific file path.
        /// </summary>
        /// <param name="osaFilePath">Full file path of the persistence archive.</param>
        /// <param name="application">The <see cref="IExecutableApplication"/> instance to persist.</param>
        /// <param name="onProgressChanged">Lightweight event handler to signal client about saving progress. It is called from inside the worker thread and shouldn't change a UI control. Use <see cref="System.Windows.Threading.Dispatcher.Invoke(Delegate, System.Windows.Threading.DispatcherPriority, object[])"/> to update a UI control.</param>
        /// <exception cref="PersistenceManagerException">Thrown in case of internal errors, e.g. misconfiguration.</exception>
        void SaveArchive(string osaFilePath, IExecutableApplication application, EventHandler<ProgressChangedEventArgs> onProgressChanged);

        /// <summary>
        /// Save the specified application to a persistence archive at specific file path.
        /// </summary>
        /// <param name="osaFilePath">Full file path of the persistence archive.</param>
        /// <param name="executableApplication">The <see cref="IExecutableApplication"/> instance to persist.</param>
        /// <exception cref="PersistenceManagerException">Thrown in case of internal errors, e.g. misconfiguration.</exception>
        void SaveArchive(string osaFilePath, IExecutableApplication executableApplication);

        /// <summary>
        /// Destroy the specified <see cref="IExecutableApplication"/>. Remove all defined components.
        /// </summary>
        /// <param name="executableApplication">The <see cref="IExecutableApplication"/> instance to destroy.</param>
        void DestroyExecutableApplication(IExecutableApplication executableApplication);

        /// <summary>
        /// Create a new instance of <see cref="IExecutableApplication"/> with the specified Guid and file system identifier.
        /// </summary>
        /// <param name="id">The unique identifier of the <see cref="IExecutableApplication"/>.</param>
        /// <param name="fileSystemIdentifier">The file system identifier of <see cref="IExecutableApplication"/> object.</param>
        /// <returns>The new instance of <see cref="IExecutableApplication"/>.</returns>
        IExecutableApplication CreateExecutableApplication(Guid id, string fileSystemIdentifier);
    }
}
