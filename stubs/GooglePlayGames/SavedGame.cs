// Stands in for the Google Play Games plugin's saved-game API (GooglePlayGames.BasicApi.SavedGame):
// the saved games are kept as files under Application.persistentDataPath/PlayGames/SavedGames, one
// folder per name holding one file per copy. Every call answers at once.
using System;
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Success is the only status here, so every call in this stub reports success, while the
    /// plugin's status enum also has failure values such as timeout and authentication errors.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success
    }

    /// <summary>
    /// Only a selection can come back from the select screen in this stub, while the plugin can
    /// also report that the user closed it or that an error occurred.
    /// </summary>
    public enum SelectUIStatus
    {
        SavedGameSelected
    }

    /// <summary>
    /// The plugin offers further strategies, such as keeping the original or the most recently
    /// saved copy; here only this one exists.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ShowSelectSavedGameUI(string title, int maxDisplayed, bool allowCreate, bool allowDelete, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    // The changes a commit makes to a saved game's metadata; null leaves that part as it was.
    public class SavedGameMetadataUpdate
    {
        internal TimeSpan? PlayedTime;
        internal string Description;
        internal byte[] PngCoverImage;

        public class Builder
        {
            private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                update.PlayedTime = playedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                update.Description = description;
                return this;
            }

            public Builder WithUpdatedPngCoverImage(byte[] pngCoverImage)
            {
                update.PngCoverImage = pngCoverImage;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return update;
            }
        }
    }

    // One copy of a saved game: its file holds played time, description, cover and data.
    internal class LocalSavedGame : ISavedGameMetadata
    {
        public string Filename { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
        public string Path;
        public string Description = "";
        public byte[] PngCoverImage = new byte[0];
        public byte[] Data = new byte[0];

        public static LocalSavedGame Read(string filename, string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                LocalSavedGame game = new LocalSavedGame { Filename = filename, Path = path };
                game.TotalTimePlayed = TimeSpan.FromTicks(reader.ReadInt64());
                game.Description = reader.ReadString();
                game.PngCoverImage = reader.ReadBytes(reader.ReadInt32());
                game.Data = reader.ReadBytes(reader.ReadInt32());
                return game;
            }
        }

        public void Write()
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path)))
            {
                writer.Write(TotalTimePlayed.Ticks);
                writer.Write(Description);
                writer.Write(PngCoverImage.Length);
                writer.Write(PngCoverImage);
                writer.Write(Data.Length);
                writer.Write(Data);
            }
        }
    }

    internal class LocalSavedGameClient : ISavedGameClient
    {
        private static string Root
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayGames", "SavedGames"); }
        }

        // Opens the copy with the longest played time, creating the game with none when it is new.
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and the strategy are ignored: the copy with the longest played time
            // wins whatever is passed, whereas the plugin applies the strategy it is given.
            string folder = Path.Combine(Root, filename);
            Directory.CreateDirectory(folder);

            string[] copies = Directory.GetFiles(folder, "*.sav");
            Array.Sort(copies);

            LocalSavedGame chosen = null;
            foreach (string copy in copies)
            {
                LocalSavedGame game = LocalSavedGame.Read(filename, copy);
                if (chosen == null || game.TotalTimePlayed > chosen.TotalTimePlayed)
                {
                    chosen = game;
                }
            }

            if (chosen == null)
            {
                chosen = new LocalSavedGame { Filename = filename, Path = Path.Combine(folder, "local.sav") };
                chosen.Write();
            }

            callback(SavedGameRequestStatus.Success, chosen);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            callback(SavedGameRequestStatus.Success, LocalSavedGame.Read(metadata.Filename, ((LocalSavedGame)metadata).Path).Data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            LocalSavedGame game = LocalSavedGame.Read(metadata.Filename, ((LocalSavedGame)metadata).Path);
            if (update.PlayedTime.HasValue)
            {
                game.TotalTimePlayed = update.PlayedTime.Value;
            }
            if (update.Description != null)
            {
                game.Description = update.Description;
            }
            if (update.PngCoverImage != null)
            {
                game.PngCoverImage = update.PngCoverImage;
            }
            game.Data = data;
            game.Write();

            callback(SavedGameRequestStatus.Success, game);
        }

        // No one picks here: the answer is the first saved game kept on this machine, or a new one
        // with no name when there is none yet.
        public void ShowSelectSavedGameUI(string title, int maxDisplayed, bool allowCreate, bool allowDelete, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            Directory.CreateDirectory(Root);
            string[] names = Directory.GetDirectories(Root);
            Array.Sort(names);

            if (names.Length == 0)
            {
                callback(SelectUIStatus.SavedGameSelected, new LocalSavedGame { Filename = "" });
                return;
            }

            OpenWithAutomaticConflictResolution(Path.GetFileName(names[0]), DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, delegate(SavedGameRequestStatus status, ISavedGameMetadata game)
            {
                callback(SelectUIStatus.SavedGameSelected, game);
            });
        }
    }
}
