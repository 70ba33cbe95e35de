/*
 * Shows a number by playing the PackedSprite animation whose index equals that number.
 */
using UnityEngine;

public class Number : MonoBehaviour
{
	private PackedSprite FPackedSprite;
	
	void Awake()
	{
		FPackedSprite = GetComponent<PackedSprite>();
	}
	
	public void SetNumber(int pNum)
	{
		FPackedSprite.PlayAnim(pNum);
	}
}
