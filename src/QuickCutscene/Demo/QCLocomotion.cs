using UnityEngine;

namespace QuickCutscene.Demo
{
	/// <summary> Hands locomotion input on to the animator as its "Speed" and "Direction" floats. </summary>
	public class QCLocomotion
	{
		private Animator animator;

		public QCLocomotion(Animator animator)
		{
			this.animator = animator;
		}

		public void Do(float speed, float direction)
		{
			animator.SetFloat("Speed", speed);
			animator.SetFloat("Direction", direction);
		}
	}
}
