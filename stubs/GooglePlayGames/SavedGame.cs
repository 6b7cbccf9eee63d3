// Stand-in for the Google Play Games plugin's saved games. A save named N is N.save (its data) and
// N.meta (played seconds, description) in GAME_DATA_DIR; callbacks answer at once.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame {
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI }

    public enum SavedGameRequestStatus { Success, InternalError }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata {
        string Filename { get; }
    }

    public interface ISavedGameClient {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public class SavedGameMetadataUpdate {
        TimeSpan playedTime;
        string description;

        public class Builder {
            readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) {
                update.playedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string newDescription) {
                update.description = newDescription;
                return this;
            }

            public SavedGameMetadataUpdate Build() => update;
        }

        internal string[] Lines => new[] { ((long)playedTime.TotalSeconds).ToString(), description };
    }

    class FileSavedGameClient : ISavedGameClient {
        class Metadata : ISavedGameMetadata {
            public string Filename { get; set; }
        }

        static string Dir => Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? ".";

        static string PathOf(ISavedGameMetadata save, string extension) => Path.Combine(Dir, save.Filename + extension);

        static SavedGameRequestStatus Run(Action io) {
            try {
                io();
                return SavedGameRequestStatus.Success;
            } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                return SavedGameRequestStatus.InternalError;
            }
        }

        /// <summary>Picks the newest save, else a new one where creating is allowed, else answers that the
        /// player closed the picker.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback) {
            // Unlike the plugin, which shows the player a picker, this picks the newest .save file
            // by write time and shows nothing. The title, the display limit and the delete flag
            // are ignored.
            FileInfo newest = new DirectoryInfo(Dir).GetFiles("*.save").OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            if (newest != null) {
                callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = Path.GetFileNameWithoutExtension(newest.Name) });
            } else if (showCreateSaveUI) {
                callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = string.Empty });
            } else {
                callback(SelectUIStatus.UserClosedUI, null);
            }
        }

        /// <summary>Opens the named save, creating it empty when it is missing.</summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
            // The data source and conflict strategy are ignored here, and with one local file per
            // save no conflict can arise, while the plugin resolves conflicts by the chosen
            // strategy.
            Metadata save = new Metadata { Filename = filename };
            SavedGameRequestStatus status = Run(() => {
                if (!File.Exists(PathOf(save, ".save"))) File.WriteAllBytes(PathOf(save, ".save"), Array.Empty<byte>());
            });
            callback(status, status == SavedGameRequestStatus.Success ? save : null);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) {
            byte[] data = null;
            SavedGameRequestStatus status = Run(() => data = File.ReadAllBytes(PathOf(metadata, ".save")));
            completedCallback(status, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
            SavedGameRequestStatus status = Run(() => {
                File.WriteAllBytes(PathOf(metadata, ".save"), updatedBinaryData);
                File.WriteAllLines(PathOf(metadata, ".meta"), updateForMetadata.Lines);
            });
            callback(status, metadata);
        }
    }
}
