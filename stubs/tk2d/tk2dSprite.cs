// Stand-in for 2D Toolkit's tk2dSprite: the plain quad sprite; all behaviour is in tk2dBaseSprite.
using UnityEngine;

[AddComponentMenu("2D Toolkit/Sprite/tk2dSprite")]
public class tk2dSprite : tk2dBaseSprite
{
}
