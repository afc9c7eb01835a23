/*
 * Plays looping background music that starts with the deployment clip and switches to the battle
 * clip once the game manager reports the Battle state, while the object follows the camera's
 * position each frame. Start must run first, because it caches the camera transform and subscribes
 * to the state event.
 */
using UnityEngine;

public class BattleMusic : MonoBehaviour
{
    public AudioClip DeploymentAudioClip;
    public AudioClip BattleAudioClip;

    private AudioSource _audioSource;
    public AudioSource AudioSource
    {
        get { return _audioSource ?? (_audioSource = GetComponent<AudioSource>()); }
    }

    private GameManager _gameManager;
    public GameManager GameManager
    {
        get { return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>()); }
    }

	// Use this for initialization
	void Start ()
    {
        Camera cam = FindObjectOfType<Camera>();
        if (cam != null)
        {
            _cameraTransform = cam.transform;
        }

        GameManager.GameStateChanged += GameManager_GameStateChanged;
	    AudioSource.clip = DeploymentAudioClip;
	    AudioSource.Play();
	    AudioSource.loop = true;
    }

    private void GameManager_GameStateChanged(GameStateEnum state)
    {
        if (state == GameStateEnum.Battle)
        {
	        AudioSource.clip = BattleAudioClip;
	        AudioSource.Play();
	        AudioSource.loop = true;
        }
    }

    private Transform _cameraTransform;
    // Update is called once per frame
    public void Update()
    {
        // Unity's object truthiness skips following when no camera was found in Start or that
        // camera has since been destroyed.
        if (_cameraTransform)
        {
            transform.position = _cameraTransform.transform.position;
        }
    }
}
