using UnityEngine;

/// <summary>
/// Handlers return false to refuse the flip. With several subscribers, only the last handler's
/// return value decides.
/// </summary>
public delegate bool DirectionChangingEvent(FlippableCharacter sender);

/// <summary>
/// This script can flip the character to reverse left or right
/// And direction is -1 or 1 matching the direction the character is facing
/// </summary>
public class FlippableCharacter : MonoBehaviour {
	//Primitive vector for physic calculation (-1) left right (1)
	public int direction = 1;

	//Direction the sprite is currently drawn facing
	public int spriteDirection = -1;

	public event DirectionChangingEvent DirectionChanging;

	/// <summary>
	/// This character use the 2d plans for movement, access to speed along the two axes individually.
	/// </summary>
	/// <returns>The direction.</returns>
	public Vector3 GetDirection() {
		// A direction of zero counts as left.
		return (direction > 0 ? Vector3.right : Vector3.left);
	}

	/// <summary>
	/// Flip the character to the direction asked
	/// </summary>
	/// <param name="direction">Direction to set</param>
	public void SetDirection(int direction) {
		// This does nothing if the direction is already facing that way. Any other value toggles,
		// so callers must pass only 1 or -1.
		if (direction == this.direction) {
			return;
		}

		ChangeDirection ();
	}

	/// <summary>
	/// Returns false when a handler refuses. In that case direction, spriteDirection and scale stay
	/// unchanged.
	/// </summary>
	public bool ChangeDirection() {
		if (DirectionChanging != null) {
			//Call the event to parent or children to check if change is ok
			var ok = DirectionChanging (this);
			if (!ok) {
				return false;
			}
		}


		//Switch the value
		direction = direction * -1;
		// Both values flip together, so the match between them set up in Start holds after every
		// turn.
		spriteDirection = spriteDirection * -1;
		
		//Reverse the sprite
		Flip ();
		
		return true;
	}

	/// <summary>
	/// Vector toward the sheep is in the same direction of the character
	/// </summary>
	public bool IsSameDirection(Vector2 vect){
		// A zero x counts as right, so it matches only a character whose direction is not
		// negative.
		return (vect.x < 0 == direction < 0);
	}
	
	/// <summary>
	/// Flip the sprite horizontally, usefull to reverse the depiction of the character.
	/// </summary>
	void Flip()
	{
		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}

	/// <summary>
	/// Method for the sake of putting the character in right direction
	/// </summary>
	public void Start () {
		// The scale is flipped once, when the logical facing differs from the way the sprite is
		// drawn. After that, ChangeDirection keeps the two consistent.
		if (direction != spriteDirection) {
			Flip ();
		}
	}
}
