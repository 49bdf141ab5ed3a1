// Stand-in of the RPG Map Editor asset's DirectionalAnimation, plus the project's GetAnimDirection/GetCurrentSprite(dir, frame).
// It steps a character's frames for its facing and puts them on its SpriteRenderer.
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
	public class DirectionalAnimation : MonoBehaviour
	{
		public DirectionalAnimationController DirectionalAnimController;
		public SpriteRenderer TargetSpriteRenderer;
		public eAnimDir AnimDirection = eAnimDir.Down;
		/// <summary>Which of the controller's animations plays.</summary>
		public int AnimIndex;
		/// <summary>Frames a second.</summary>
		public float AnimSpeed = 6f;
		public bool IsPlaying = true;

		float animTime;

		void Awake()
		{
			if (TargetSpriteRenderer == null) TargetSpriteRenderer = GetComponent<SpriteRenderer>();
			if (TargetSpriteRenderer == null) TargetSpriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}

		void Update()
		{
			if (IsPlaying) UpdateAnim(Time.deltaTime);
			else ShowFrame();
		}

		/// <summary>Advances the frames by <paramref name="dt"/> seconds, playing or not.</summary>
		public void UpdateAnim(float dt)
		{
			animTime += dt * AnimSpeed;
			ShowFrame();
		}

		void ShowFrame()
		{
			if (DirectionalAnimController == null || TargetSpriteRenderer == null) return;
			TargetSpriteRenderer.sprite = GetCurrentSprite(AnimDirection);
		}

		public Sprite GetCurrentSprite(eAnimDir dir)
		{
			return GetCurrentSprite(dir, (int)animTime);
		}

		public Sprite GetCurrentSprite(eAnimDir dir, int frame)
		{
			if (DirectionalAnimController == null) return null;
			return DirectionalAnimController.GetSprite(AnimIndex, dir, frame);
		}

		/// <summary>Faces the larger component of <paramref name="vDir"/>; vertical wins a tie.</summary>
		public void SetAnimDirection(Vector2 vDir)
		{
			if (Mathf.Abs(vDir.x) > Mathf.Abs(vDir.y))
				AnimDirection = vDir.x > 0f ? eAnimDir.Right : eAnimDir.Left;
			else
				AnimDirection = vDir.y > 0f ? eAnimDir.Up : eAnimDir.Down;
		}

		/// <summary>The facing as a unit vector.</summary>
		public Vector2 GetAnimDirection()
		{
			switch (AnimDirection)
			{
				case eAnimDir.Up: return Vector2.up;
				case eAnimDir.Left: return Vector2.left;
				case eAnimDir.Right: return Vector2.right;
				default: return Vector2.down;
			}
		}
	}
}
