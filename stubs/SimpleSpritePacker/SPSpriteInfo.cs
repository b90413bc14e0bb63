// Stand-in for the sprite-packing tool's SPSpriteInfo (outside code, not served): SPAction only
// holds a field of it. See README.md.
namespace SimpleSpritePacker {
	public class SPSpriteInfo {
	}
}
