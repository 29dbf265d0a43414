/*
 * Shortly after start, makes sure the single playlist controller is playing the playlist named
 * MusicName.
 */
using UnityEngine;

public class BGMStayCtrl : MonoBehaviour {

	// Use this for initialization

    public string MusicName = "Cover";
	void Start () {
        Invoke("PlayBGM", 0.1f);
	}
    void PlayBGM()
    {
        if (MasterAudio.OnlyPlaylistController.PlaylistState != PlaylistController.PlaylistStates.Playing)
        {
            MasterAudio.StartPlaylist(MusicName);
        }
        // This also restarts playback when a different playlist is already playing.
        if (MasterAudio.OnlyPlaylistController.PlaylistName!=MusicName)
        {
             MasterAudio.StartPlaylist(MusicName);
        }
    }
}
