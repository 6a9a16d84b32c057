/*
 * Moves a rigidbody in one of four directions. Each method puts the body to sleep, then sets its
 * velocity to Magnitude along up, down, left or right, replacing its previous motion.
 */
using UnityEngine;

public class Test : MonoBehaviour 
{

	[SerializeField]
	private Rigidbody AttachedRigidbody;
	[SerializeField]
	private float Magnitude;
	public void Up()
	{
		AttachedRigidbody.Sleep();
		AttachedRigidbody.velocity = Vector3.up * Magnitude;
	}

	public void Down()
	{
		AttachedRigidbody.Sleep();
		AttachedRigidbody.velocity = Vector3.down * Magnitude;

	}

	public void Left()
	{
		AttachedRigidbody.Sleep();
		AttachedRigidbody.velocity = Vector3.left * Magnitude;
	}

	public void Right()
	{
		AttachedRigidbody.Sleep();
		AttachedRigidbody.velocity = Vector3.right * Magnitude;
	}
}
