using UnityEngine;

/// <summary>
/// A table's globe animation: its frames, the first one at rest.
/// </summary>
[CreateAssetMenu(fileName = "Animation", menuName = "Custom Objects/Animation File", order = 1)]
public class AnimationFile : ScriptableObject
{
	public Sprite[] Frames;
}
