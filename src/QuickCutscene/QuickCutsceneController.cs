using UnityEngine;
using QuickCutscene.Utils;

namespace QuickCutscene
{
	/// <summary>
	/// Plays one cutscene: its camera is shown above the main one and moves along the path through
	/// QCBezier over cutsceneTime seconds, then the view is handed back. The path is a start point
	/// followed by pairs of control and end points, one quadratic curve a pair.
	/// </summary>
	public class QuickCutsceneController : MonoBehaviour
	{
		public Camera cutsceneCamera;
		public Transform[] path;
		public float cutsceneTime = 5f;
		/// <summary> Receives broadcastMessage, with its children, when the cutscene starts. </summary>
		public GameObject broadcastTarget;
		public string broadcastMessage;
		[HideInInspector]
		public bool playingCutscene;
		private float elapsed;

		public void ActivateCutscene()
		{
			playingCutscene = true;
			elapsed = 0f;
			cutsceneCamera.depth = Camera.main.depth + 1;
			cutsceneCamera.enabled = true;
			MoveCamera(0f);
			if(broadcastTarget && broadcastMessage != string.Empty)
			{
				broadcastTarget.BroadcastMessage(broadcastMessage, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void EndCutscene()
		{
			playingCutscene = false;
			cutsceneCamera.enabled = false;
		}

		void Update()
		{
			if(playingCutscene)
			{
				elapsed += Time.deltaTime;
				MoveCamera(elapsed / cutsceneTime);
				if(elapsed >= cutsceneTime)
				{
					EndCutscene();
				}
			}
		}

		void MoveCamera(float t)
		{
			int curves = (path.Length - 1) / 2;
			float along = Mathf.Clamp01(t) * curves;
			int i = Mathf.Min((int)along, curves - 1);
			cutsceneCamera.transform.position = QCBezier.Bezier2(along - i, path[2 * i].position, path[2 * i + 1].position, path[2 * i + 2].position);
		}
	}
}
