// Stand-in for Master Audio (DarkTonic.MasterAudio): no audio device here, so it keeps the
// playlist's name and state and logs what would sound.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController
    {
        public enum PlaylistStates { Stopped, Playing }

        public PlaylistStates PlaylistState = PlaylistStates.Stopped;
        public string PlaylistName = "";
        public int clipIndex;
    }

    public static class MasterAudio
    {
        public static PlaylistController OnlyPlaylistController = new PlaylistController();

        public static void StartPlaylist(string playlistName)
        {
            OnlyPlaylistController.PlaylistName = playlistName;
            OnlyPlaylistController.PlaylistState = PlaylistController.PlaylistStates.Playing;
            OnlyPlaylistController.clipIndex = 0;
            Debug.Log("[music] playlist " + playlistName);
        }

        public static void TriggerRandomPlaylistClip()
        {
            // Any index from 0 to 9, whatever the playlist holds; Master Audio picks a random song
            // from the current playlist.
            OnlyPlaylistController.clipIndex = Random.Range(0, 10);
            Debug.Log("[music] random clip " + OnlyPlaylistController.clipIndex);
        }

        public static void TriggerNextPlaylistClip()
        {
            OnlyPlaylistController.clipIndex++;
            Debug.Log("[music] next clip " + OnlyPlaylistController.clipIndex);
        }

        public static void StopAllPlaylists()
        {
            OnlyPlaylistController.PlaylistState = PlaylistController.PlaylistStates.Stopped;
            Debug.Log("[music] stopped");
        }

        public static void PlaySound(string soundName, float volume = 1f)
        {
            // The volume argument is unused here.
            Debug.Log("[sound] " + soundName);
        }
    }
}
