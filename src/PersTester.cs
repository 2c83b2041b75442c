/*
 * Test driver for a character's animations. Releasing the mouse advances to the next clip and
 * Space replays the current one; each clip plays with its sound, and its name is shown in the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

class PersTester : ExtMonoBeh
{
    [SerializeField] PersView _pers;
    [SerializeField] Text _output;
    int _curAnim = 0;

    void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            _curAnim++;
            Play();
        }

        if (Input.GetKeyUp(KeyCode.Space))
            Play();
    }

    void Play()
    {
        Animation anims = _pers.GetComponent<Animation>();
        // Past the last clip it wraps to the first. Clips are counted in the order the Animation
        // component enumerates them.
        if (_curAnim >= anims.GetClipCount())
            _curAnim = 0;

        int count = 0;
        foreach (AnimationState state in anims)
        {
            if(count == _curAnim)
            {
                anims.Play(state.clip.name);
                _pers.PlayAnimSound(state.clip.name);
                _output.text = "Play: " + state.clip.name;
                break;
            }
            count++;
        }
    }
}
