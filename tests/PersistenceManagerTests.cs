/*
 * Exercises the persistence manager end to end against real zip files in a temporary folder. The
 * tests cover settings handling, a save and load round trip with progress, errors for bad paths
 * and bad archive content, validation, option reset, and read-only variable descriptions. xUnit
 * builds a new class instance for each test, so each test gets its own manager with default
 * settings and its own folder, which Dispose deletes recursively. Tests change manager.Settings
 * directly, and those changes carry over from a save to a later load on the same manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

using torneTec.Veos.Components;
using torneTec.Veos.Components.PersistenceManager.Exceptions;

using torneTec.Veos.Libraries.DataModel;
using torneTec.Veos.Libraries.VeosCore.Components;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

using Xunit;

namespace torneTec.Veos.Tests
{
    /// <summary>
    /// Tests each job of the persistence manager.
    /// </summary>
    public class PersistenceManagerTests : IDisposable
    {
        private readonly IPersistenceManager manager = new Components.PersistenceManager.PersistenceManager();
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        private string Archive => Path.Combine(folder, "app.osa");

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SettingsAreApplied()
        {
            var settings = manager.CreateNewPersistenceSettings();
            Assert.False(settings.PerformValidation);
            settings.PerformValidation = true;
            manager.ApplySettings(settings);
            Assert.True(manager.Settings.PerformValidation);
        }

        [Fact]
        public void SavedApplicationLoadsBackWithProgressOnWorkerThread()
        {
            var application = CreateApplication("Engine", "Brake");
            application.Components[1].VariableDescriptions["Speed"] = "km/h";
            var percentages = new List<int>();
            var threads = new HashSet<int>();
            // Saving two components reports 1*100/3 = 33 and 2*100/3 = 66 before the final 100.
            manager.SaveArchive(Archive, application, (sender, arguments) => percentages.Add(arguments.ProgressPercentage));
            // Records the thread of each progress callback; the assertion below requires that none
            // of them is the test's own thread.
            var loaded = manager.LoadArchive(Archive, (sender, arguments) => threads.Add(Environment.CurrentManagedThreadId));

            Assert.Equal(application.Id, loaded.Id);
            Assert.Equal("app", loaded.FileSystemIdentifier);
            Assert.Equal("Brake", loaded.Components[1].Name);
            Assert.Equal("km/h", loaded.Components[1].VariableDescriptions["Speed"]);
            Assert.Equal(new[] { 33, 66, 100 }, percentages);
            Assert.DoesNotContain(Environment.CurrentManagedThreadId, threads);
        }

        [Fact]
        public void DestroyRemovesAllComponents()
        {
            var application = CreateApplication("Engine");
            manager.DestroyExecutableApplication(application);
            Assert.Empty(application.Components);
        }

        [Fact]
        public void LoadFailsAsDocumented()
        {
            // Ordered so that each case reaches the next check: an empty path, then an absent
            // file, then archives that exist but are malformed.
            Assert.Throws<ArgumentException>(() => manager.LoadArchive(""));
            Assert.Throws<FileNotFoundException>(() => manager.LoadArchive(Archive));
            // Creates an empty zip with no Application.xml entry.
            ZipFile.Open(Archive, ZipArchiveMode.Create).Dispose();
            Assert.Throws<VeosArchiveLoadException>(() => manager.LoadArchive(Archive));
            // Replaces the archive with content that is not a zip at all; the unreadable archive
            // is reported as a load exception.
            File.WriteAllText(Archive, "no zip");
            Assert.Throws<VeosArchiveLoadException>(() => manager.LoadArchive(Archive));
            // Truncated XML fails to parse, and a root with a Version but no Id fails the Guid
            // cast.
            foreach (var content in new[] { "<ExecutableApplication", "<ExecutableApplication Version=\"1\" />" })
            {
                WriteArchive(content);
                Assert.Throws<VeosArchiveLoadException>(() => manager.LoadArchive(Archive));
            }

            // A wrong version surfaces with its own exception type rather than wrapped.
            WriteArchive("<ExecutableApplication Version=\"2\" />");
            Assert.Throws<PersistVersionNotSupportedException>(() => manager.LoadArchive(Archive));
        }

        [Fact]
        public void SaveIntoMissingFolderFails()
        {
            var exception = Assert.Throws<PersistenceManagerException>(() => manager.SaveArchive(Path.Combine(folder, "missing", "app.osa"), CreateApplication()));
            // The missing directory surfaces from File.Create and is kept as the inner exception.
            Assert.IsType<DirectoryNotFoundException>(exception.InnerException);
        }

        [Fact]
        public void ValidationFindingsFailOnlyWhenMessagesAreSuppressed()
        {
            // One duplicate name and one empty name give two findings.
            var application = CreateApplication("Engine", "Engine", "");
            manager.Settings.PerformValidation = true;
            manager.Settings.SuppressMessages = true;
            var exception = Assert.Throws<PersistenceManagerException>(() => manager.SaveArchive(Archive, application));
            Assert.Contains("'Engine'", exception.Message);
            Assert.Contains("no name", exception.Message);
            // Validation ran before the file was created, so no archive exists.
            Assert.False(File.Exists(Archive));

            manager.Settings.SuppressMessages = false;
            // With suppression off the same findings are only traced, so the archive gets written.
            manager.SaveArchive(Archive, application);
            manager.Settings.SuppressMessages = true;
            // The reloaded components repeat the findings, which are now raised as the load
            // exception.
            Assert.Throws<VeosArchiveLoadException>(() => manager.LoadArchive(Archive));
        }

        [Fact]
        public void OptionsAreResetAfterFailedSave()
        {
            manager.Settings.ResetOptionsAfterExecution = true;
            Assert.Throws<PersistenceManagerException>(() => manager.SaveArchive(Path.Combine(folder, "missing", "app.osa"), CreateApplication()));
            // The failed save still reset the options, including this flag itself.
            Assert.False(manager.Settings.ResetOptionsAfterExecution);
        }

        [Fact]
        public void VariableDescriptionsAreWritableOnlyWhenUpdatesAreAllowed()
        {
            manager.SaveArchive(Archive, CreateApplication("Engine"));
            // Descriptions are read-only by default because UpdateVariableDescriptions starts off.
            Assert.True(manager.LoadArchive(Archive).Components[0].VariableDescriptions.IsReadOnly);
            manager.Settings.UpdateVariableDescriptions = true;
            // Passes only if this write raises no NotSupportedException.
            manager.LoadArchive(Archive).Components[0].VariableDescriptions["Speed"] = "km/h";
        }

        /// <summary>
        /// Every application gets "app" as its file system identifier, which the round trip test
        /// checks.
        /// </summary>
        private IExecutableApplication CreateApplication(params string[] names)
        {
            var application = manager.CreateExecutableApplication(Guid.NewGuid(), "app");
            foreach (var name in names)
            {
                application.Components.Add(new ApplicationComponent { Name = name });
            }

            return application;
        }

        private void WriteArchive(string content)
        {
            // ZipFile.Open in Create mode fails when the file already exists, so earlier content
            // is removed first.
            File.Delete(Archive);
            using (var archive = ZipFile.Open(Archive, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("Application.xml").Open()))
            {
                writer.Write(content);
            }
        }
    }
}
