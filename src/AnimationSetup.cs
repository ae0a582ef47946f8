/*
 * Drives a legacy Animation component as a clip that can be paused and resumed. Start applies the
 * configured speed to the chosen state and can jump it to a random start time. While the player
 * stays in the trigger, the animation plays whenever it has stopped. Pausing saves the clip time
 * in timePaused, and StartAnimation resumes from that saved time. nextStopPoint is a counter:
 * ContinueAnimation raises it, and StopAnimation(int) compares against it, so a stop request only
 * takes effect once enough continues have been made.
 */
using UnityEngine;

public class AnimationSetup : MonoBehaviour
{
    [SerializeField] private Animation _anim;
    [SerializeField] private string animationStart = string.Empty;
    [SerializeField] private float speed = 1;

    [Header("Start")]
    [SerializeField] private bool randomStart = false;
    [Tooltip("Player On TriggerStay")]
    [SerializeField] private bool startOnTriggerStay = false;

    float timePaused = 0;
    int nextStopPoint = 0;

    void Start()
    {
        // An empty name falls back to the component's default clip, so the speed and random-start
        // settings still apply to it.
        if (animationStart == string.Empty)
            animationStart = _anim.clip.name;

        _anim[animationStart].speed = speed;
        if (randomStart)
            _anim[animationStart].time = Random.Range(0f, _anim[animationStart].length);
    }

    private void OnTriggerStay(Collider other)
    {
        if (startOnTriggerStay)
        {
            if (other.CompareTag(TagNames.Player))
            {
                if (!_anim.isPlaying)
                    _anim.Play();
            }
        }
    }

    public void ToggleSwitch(bool loop)
    {
        if (_anim.isPlaying)
        {
            timePaused = _anim[_anim.clip.name].time;
            _anim.Stop();
        }
        else
            StartAnimation(loop);
    }

    public void ContinueAnimation(bool loop)
    {
        nextStopPoint++;

        if (!_anim.isPlaying)
            StartAnimation(loop);
    }

    void StartAnimation(bool loop)
    {
        // Playback resumes only if the saved time is before the clip's end. Once timePaused has
        // reached the length, the clip restarts from zero only when loop is true; otherwise
        // nothing plays.
        if (timePaused < _anim[_anim.clip.name].length)
        {
            _anim[_anim.clip.name].time = timePaused;
            _anim.Play();
        }
        else if (loop)
        {
            timePaused = 0;
            nextStopPoint = 0;
            _anim[_anim.clip.name].time = 0;
            _anim.Play();
        }
    }

    public void StopAnimation(int point)
    {
        // Example: after two ContinueAnimation calls nextStopPoint is 2, so StopAnimation(1) is
        // ignored while StopAnimation(2) pauses the clip.
        if (_anim.isPlaying && (point >= nextStopPoint))
        {
            timePaused = _anim[_anim.clip.name].time;
            _anim.Stop();
        }
    }

    public void StopAnimation()
    {
        if (_anim.isPlaying)
        {
            timePaused = _anim[_anim.clip.name].time;
            _anim.Stop();
        }
    }
}
