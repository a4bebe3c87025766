/*
 * Draws an animated loading spinner over a stretched background using immediate-mode GUI. The
 * spinner texture is a vertical strip of 15 frames. Draw advances one frame per elapsed frame
 * duration on Layout events and paints on Repaint events. Both textures come from ResourceHandler,
 * and Draw keeps calling Reload until both are present.
 */
using System;
using UnityEngine;

internal partial class LoadingSpinner
	{
		private Texture2D spinnerTexture;
		
		private Texture2D backgroundTexture;
		
		private float frameCount;
		
		private float frameDuration;
		
		private float currentFrame;
		
		private float frameHeight;
		
		private float elapsed;
		
		private Rect backgroundRect;
		
		private Rect uvRect;
		
		private Rect spinnerRect;
		
		internal LoadingSpinner()
		{
			this.frameCount = 15f;
			// One frame lasts 1/30 of a second.
			this.frameDuration = 0.033333335f;
			this.frameHeight = 1f;
			this.backgroundRect = default(Rect);
			this.uvRect = new Rect(0f, 0f, 0f, 0f);
			this.spinnerRect = default(Rect);
			this.Reload();
		}
		
		private void Reload()
		{
			// With World.UseResources, the spinner is assigned only through the wrapped callback;
			// otherwise the object Load returns is passed to OnSpinnerLoaded at once.
			WrapAssignDelegate wrapAssignDelegate = new WrapAssignDelegate(new AssignDelegate(this.OnSpinnerLoaded), null);
			if (World.UseResources)
			{
				ResourceHandler.Load("spinner_load", wrapAssignDelegate);
			}
			else
			{
				UnityEngine.Object @object = ResourceHandler.Load("spinner_load", wrapAssignDelegate);
				this.OnSpinnerLoaded(@object, wrapAssignDelegate);
			}
			WrapAssignDelegate wrapAssignDelegate2 = new WrapAssignDelegate(new AssignDelegate(this.OnBackgroundLoaded), null);
			UnityEngine.Object object2 = ResourceHandler.Load("win_trans", wrapAssignDelegate2);
			if (!World.UseResources)
			{
				this.OnBackgroundLoaded(object2, wrapAssignDelegate2);
			}
		}
		
		private void OnSpinnerLoaded(UnityEngine.Object assigned, WrapAssignDelegate wd)
		{
			this.spinnerTexture = (Texture2D)assigned;
			if (this.spinnerTexture != null)
			{
				Vector2 vector = ScreenScaler.GetDesignResolution();
				float num = (float)this.spinnerTexture.width / vector.x;
				float num2 = (float)this.spinnerTexture.height / vector.y;
				this.spinnerRect.x = ((float)Screen.width - num) / 2f;
				// The spinner is centred on screen, and its height is one fifteenth of the scaled
				// texture height, so it shows a single frame.
				this.spinnerRect.y = ((float)Screen.height - num2 / this.frameCount) / 2f;
				this.spinnerRect.width = num;
				this.spinnerRect.height = num2 / this.frameCount;
				// The background pads 75% of the spinner width on each side and 30% of its height
				// above and below, so a 40 by 40 spinner gets a 100 by 64 background starting 30
				// left and 12 up.
				float num3 = this.spinnerRect.width * 75f / 100f;
				float num4 = this.spinnerRect.height * 30f / 100f;
				this.backgroundRect.x = this.spinnerRect.x - num3;
				this.backgroundRect.y = this.spinnerRect.y - num4;
				this.backgroundRect.width = this.spinnerRect.width + 2f * num3;
				this.backgroundRect.height = this.spinnerRect.height + 2f * num4;
				this.frameHeight = (float)this.spinnerTexture.height / this.frameCount;
				this.UpdateUvRect();
			}
		}
		
		private void OnBackgroundLoaded(UnityEngine.Object assigned, WrapAssignDelegate wd)
		{
			this.backgroundTexture = (Texture2D)assigned;
		}
		
		internal void UpdateUvRect()
		{
			this.uvRect.x = 0f;
			// Selects one frame of the strip in UV space; frame 3 covers y from 0.2 to about
			// 0.267.
			this.uvRect.y = this.currentFrame / this.frameCount;
			this.uvRect.width = 1f;
			this.uvRect.height = 1f / this.frameCount;
		}
		
		internal void Draw()
		{
			if (Event.current.type == EventType.Layout)
			{
				this.elapsed += Time.deltaTime;
				// Subtracting one duration keeps any overshoot so timing does not drift, but at
				// most one frame advances per Layout event.
				float num = this.elapsed - this.frameDuration;
				if (num > 0f)
				{
					this.currentFrame -= 1f;
					// Frames count down and wrap at zero to 14, so from the start value 0 the
					// sequence runs 14, 13, down to 1, then 14 again.
					if (this.currentFrame <= 0f)
					{
						this.currentFrame = this.frameCount - 1f;
					}
					this.elapsed = num;
					this.UpdateUvRect();
				}
			}
			if (this.backgroundTexture == null || this.spinnerTexture == null)
			{
				this.Reload();
				return;
			}
			if (Event.current.type == EventType.Repaint)
			{
				// Five-pixel borders on each side keep the background's edges from stretching.
				Graphics.DrawTexture(this.backgroundRect, this.backgroundTexture, 5, 5, 5, 5);
				GUI.DrawTextureWithTexCoords(this.spinnerRect, this.spinnerTexture, this.uvRect);
			}
		}
	}
