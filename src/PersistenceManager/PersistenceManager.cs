/*
 * Saves an executable application as a zip archive holding one XML entry, and rebuilds an
 * application from such an archive, reporting integer progress percentages to an optional
 * callback. Each load and save runs its body on a new thread through RunOnWorkerThread. That
 * method blocks the caller until the thread ends and then rethrows any failure, so both calls are
 * synchronous for the caller. One Settings instance is shared by all calls: ApplySettings copies
 * flags into it, the load path and Validate read it, and it may be reset after each call.
 * Validation runs before anything is written on save, and after the components are rebuilt on
 * load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

using torneTec.Veos.Components.PersistenceManager.Exceptions;

using torneTec.Veos.Libraries.DataModel;
using torneTec.Veos.Libraries.VeosCore.Components;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

namespace torneTec.Veos.Components.PersistenceManager
{
    /// <summary>
    /// The Persistence Manager: saves executable applications to persistence archives and loads them back.
    /// </summary>
    public class PersistenceManager : IPersistenceManager
    {
        /// <summary>
        /// Written as the Version attribute on save; a load accepts only this exact value.
        /// </summary>
        private const int ArchiveVersion = 1;
        /// <summary>
        /// Name of the single zip entry that holds the XML document; a load fails when the archive
        /// lacks it.
        /// </summary>
        private const string EntryName = "Application.xml";

        /// <inheritdoc />
        public IPersistenceOptions Settings { get; } = new PersistenceOptions();

        /// <inheritdoc />
        public IPersistenceOptions CreateNewPersistenceSettings()
        {
            // Returns a separate options object with every flag off; it changes nothing until it
            // is passed to ApplySettings.
            return new PersistenceOptions();
        }

        /// <inheritdoc />
        public void ApplySettings(IPersistenceOptions settings)
        {
            // Copies the values into the existing Settings object instead of replacing it, so
            // anyone holding a reference to Settings sees the new values.
            Settings.PerformValidation = settings.PerformValidation;
            Settings.SuppressMessages = settings.SuppressMessages;
            Settings.ResetOptionsAfterExecution = settings.ResetOptionsAfterExecution;
            Settings.OpenSimulationApplicationExternally = settings.OpenSimulationApplicationExternally;
            Settings.UpdateVariableDescriptions = settings.UpdateVariableDescriptions;
        }

        /// <inheritdoc />
        public IExecutableApplication LoadArchive(string osaFilePath)
        {
            return LoadArchive(osaFilePath, null);
        }

        /// <inheritdoc />
        public IExecutableApplication LoadArchive(string osaFilePath, EventHandler<ProgressChangedEventArgs> onProgressChanged)
        {
            // Assigned inside the worker; it can be read after RunOnWorkerThread because that call
            // returns only after Join.
            ExecutableApplication application = null;
            RunOnWorkerThread(() =>
            {
                if (string.IsNullOrEmpty(osaFilePath))
                {
                    throw new ArgumentException("The file name of the persistence archive is missing.", nameof(osaFilePath));
                }

                if (!File.Exists(osaFilePath))
                {
                    throw new FileNotFoundException("The persistence archive cannot be found.", osaFilePath);
                }

                XElement root;
                try
                {
                    using (var archive = ZipFile.OpenRead(osaFilePath))
                    using (var stream = (archive.GetEntry(EntryName) ?? throw new InvalidDataException(EntryName + " is missing.")).Open())
                    {
                        root = XElement.Load(stream);
                    }

                    // A missing Version attribute makes this cast throw ArgumentNullException, and
                    // a non-integer value makes it throw FormatException; the catch below wraps
                    // both.
                    var version = (int)root.Attribute("Version");
                    if (version != ArchiveVersion)
                    {
                        throw new PersistVersionNotSupportedException("Version {0} of the persistence archive is not supported.", version);
                    }

                    // A missing FileSystemIdentifier yields null rather than an error, while a
                    // missing or malformed Id throws in the Guid cast and is wrapped.
                    application = new ExecutableApplication((Guid)root.Attribute("Id"), (string)root.Attribute("FileSystemIdentifier"));
                }
                catch (Exception exception) when (exception is InvalidDataException || exception is XmlException || exception is FormatException || exception is ArgumentNullException)
                {
                    throw new VeosArchiveLoadException("The content of the persistence archive is not valid.", exception);
                }

                // Materialized so that the count is known up front for the progress percentages.
                var components = root.Elements("Component").ToList();
                foreach (var element in components)
                {
                    // Maps each Variable child's Name attribute to its Description attribute; a
                    // missing Description becomes a null value.
                    IDictionary<string, string> descriptions = element.Elements("Variable").ToDictionary(variable => (string)variable.Attribute("Name"), variable => (string)variable.Attribute("Description"));
                    // Unless updates are allowed, the map is wrapped read-only, so writes through
                    // the component's VariableDescriptions throw NotSupportedException.
                    if (!Settings.UpdateVariableDescriptions)
                    {
                        descriptions = new ReadOnlyDictionary<string, string>(descriptions);
                    }

                    application.Components.Add(new ApplicationComponent { Name = (string)element.Attribute("Name"), VariableDescriptions = descriptions });
                    // The +1 in the divisor keeps per-component progress below 100 and leaves that
                    // value for the end: with two components this reports 33 and 66, then 100
                    // further down.
                    ReportProgress(onProgressChanged, application.Components.Count * 100 / (components.Count + 1));
                }

                // Findings on a loaded application surface as VeosArchiveLoadException, and only
                // when validation is on and messages are suppressed.
                Validate(application, message => new VeosArchiveLoadException(message));
                if (Settings.OpenSimulationApplicationExternally)
                {
                    try
                    {
                        // Opens the archive file with the program the shell associates with it;
                        // the returned Process, which may be null, is disposed at once without
                        // waiting for it to exit.
                        Process.Start(new ProcessStartInfo(osaFilePath) { UseShellExecute = true })?.Dispose();
                    }
                    catch (Win32Exception exception)
                    {
                        throw new PersistenceManagerException("The simulation application '{0}' cannot be opened.", exception, osaFilePath);
                    }
                }

                // For an archive with no components this is the only progress report.
                ReportProgress(onProgressChanged, 100);
            });
            return application;
        }

        /// <inheritdoc />
        public void SaveArchive(string osaFilePath, IExecutableApplication application, EventHandler<ProgressChangedEventArgs> onProgressChanged)
        {
            RunOnWorkerThread(() =>
            {
                // Runs before the file is created, so a validation failure leaves no file on disk.
                Validate(application, message => new PersistenceManagerException(message));
                var root = new XElement(
                    "ExecutableApplication",
                    new XAttribute("Version", ArchiveVersion),
                    new XAttribute("Id", application.Id),
                    new XAttribute("FileSystemIdentifier", application.FileSystemIdentifier));
                var components = application.Components;
                for (int index = 0; index < components.Count; index++)
                {
                    // A null component name is written as an empty attribute, and each description
                    // pair becomes a Variable child element.
                    root.Add(new XElement(
                        "Component",
                        new XAttribute("Name", components[index].Name ?? string.Empty),
                        components[index].VariableDescriptions.Select(pair => new XElement("Variable", new XAttribute("Name", pair.Key), new XAttribute("Description", pair.Value)))));
                    // Uses the same scale as loading: with 3 components, index 0 reports 25 and
                    // the last reports 75.
                    ReportProgress(onProgressChanged, (index + 1) * 100 / (components.Count + 1));
                }

                try
                {
                    // File.Create truncates an existing archive; any IOException, including
                    // DirectoryNotFoundException for a missing folder, is rethrown wrapped
                    // together with the path.
                    using (var archive = new ZipArchive(File.Create(osaFilePath), ZipArchiveMode.Create))
                    using (var stream = archive.CreateEntry(EntryName).Open())
                    {
                        root.Save(stream);
                    }
                }
                catch (IOException exception)
                {
                    throw new PersistenceManagerException("The persistence archive '{0}' cannot be written.", exception, osaFilePath);
                }

                ReportProgress(onProgressChanged, 100);
            });
        }

        /// <inheritdoc />
        public void SaveArchive(string osaFilePath, IExecutableApplication executableApplication)
        {
            SaveArchive(osaFilePath, executableApplication, null);
        }

        /// <inheritdoc />
        public void DestroyExecutableApplication(IExecutableApplication executableApplication)
        {
            // Only empties the component list; Id and FileSystemIdentifier keep their values.
            executableApplication.Components.Clear();
        }

        /// <inheritdoc />
        public IExecutableApplication CreateExecutableApplication(Guid id, string fileSystemIdentifier)
        {
            return new ExecutableApplication(id, fileSystemIdentifier);
        }

        /// <summary>
        /// Runs work on a new thread and blocks until it finishes, so progress callbacks fire on
        /// that thread while the caller waits.
        /// </summary>
        private void RunOnWorkerThread(Action work)
        {
            ExceptionDispatchInfo error = null;
            var worker = new Thread(() =>
            {
                try
                {
                    work();
                }
                catch (Exception exception)
                {
                    // Captured rather than left to escape, because an unhandled exception on a
                    // thread ends the process.
                    error = ExceptionDispatchInfo.Capture(exception);
                }
            });
            worker.Start();
            worker.Join();
            // The reset comes after Join and before the rethrow, so it happens after failed calls
            // as well as successful ones.
            if (Settings.ResetOptionsAfterExecution)
            {
                Settings.Reset();
            }

            // Rethrows the original exception and keeps its worker-thread stack trace.
            error?.Throw();
        }

        private void ReportProgress(EventHandler<ProgressChangedEventArgs> onProgressChanged, int percentage)
        {
            // The manager is passed as the sender, with no user state attached.
            onProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percentage, null));
        }

        /// <summary>
        /// Checks that component names are non-empty and unique, compared ordinally and
        /// case-sensitively; createException lets save and load raise their own exception types.
        /// </summary>
        private void Validate(IExecutableApplication application, Func<string, Exception> createException)
        {
            if (!Settings.PerformValidation)
            {
                return;
            }

            var findings = new List<string>();
            var names = new HashSet<string>();
            foreach (var component in application.Components)
            {
                if (string.IsNullOrEmpty(component.Name))
                {
                    findings.Add("A component has no name.");
                }
                else if (!names.Add(component.Name))
                {
                    findings.Add(string.Format("The component name '{0}' is used more than once.", component.Name));
                }
            }

            // Findings throw only when SuppressMessages is on; otherwise each finding is written
            // as a trace warning and the operation goes on. For example, the names Engine, Engine
            // and an empty name give two findings, joined by a space.
            if (findings.Count > 0 && Settings.SuppressMessages)
            {
                throw createException(string.Join(" ", findings));
            }

            findings.ForEach(finding => Trace.TraceWarning(finding));
        }
    }
}
