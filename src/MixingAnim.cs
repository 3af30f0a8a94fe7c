/*
 * Shows two blocks combining. The effect sits on the center block and is rotated to face the other
 * block. Each block sprite is counter-rotated so it keeps its normal orientation, and both sprites
 * are released when the sequenced removal fires.
 */
using UnityEngine;

public class MixingAnim : SequencedDestroyAnim
{
	[SerializeField]
	BlockSpriteForEffect center, other;

	public void SetSprite(SpecialCombinationTable.Inputs input)
	{
		transform.localPosition = input.center.position.ToWorld(true);

		Quaternion orientation = CalculateOrientation(input);
		transform.localRotation = orientation;

		// The inverse rotation cancels the parent's turn for both child sprites.
		Quaternion reverseOrientation = Quaternion.Inverse(orientation);
		SetSprite(center, input.center, reverseOrientation);
		SetSprite(other, input.other, reverseOrientation);
	}

	static Quaternion CalculateOrientation(SpecialCombinationTable.Inputs input)
	{
		BoardCoordinate to = input.other.position - input.center.position;
		// Keeps z as forward and turns the local up axis perpendicular to the direction of the
		// other block, within the board plane.
		Vector3 rightVec = Vector3.Cross(to.ToWorld(true), Vector3.forward);
		return Quaternion.LookRotation(Vector3.forward, rightVec);
	}

	void SetSprite(BlockSpriteForEffect sprite, SpecialCombinationTable.BlockSnapshot subject, Quaternion rotation)
	{
		sprite.Set(subject.color, subject.type, false);
		sprite.transform.localRotation = rotation;
	}

	/// <summary>
	/// Sprites are released before the base class pools the object.
	/// </summary>
	protected override void RemoveSelfAux()
	{
		center.Release();
		other.Release();
		base.RemoveSelfAux();
	}
}
