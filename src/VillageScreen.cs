/*
 * Village screen. Init raises VillageEntered, loads or reuses the cached village UI and restores
 * the panorama scroll from a PointData state. It then resets the character from its backup,
 * registers the hero callback, records village as the previous and base screen, resumes a tutorial
 * step and starts the ambience. The village UI is shared through World.UiAnchorObject, so leaving
 * and returning can reuse it, and GetState saves the panorama position that LoadVillageScene reads
 * back.
 */
using System;
using UnityEngine;

internal partial class VillageScreen : ScreenBase
	{
		private int counter;
		
		internal static CallbackWrap HeroCallback;
		
		private AudioSource ambientSource;
		
		internal static EventHandler VillageEntered;
		
		internal VillageScreen()
		{
		}
		
		protected override bool IsContainsHelpBtn()
		{
			return false;
		}
		
		/// <summary>
		/// Steps 0 to 3 and every step other than 22 map to 0, and 22 maps to 21, so step 5 gives
		/// 0.
		/// </summary>
		internal override int GetStartStepTutorial(int step)
		{
			if (step > -1 && step < 4)
			{
				return 0;
			}
			if (step == 22)
			{
				return 21;
			}
			return 0;
		}
		
		protected override bool IsPossibleTutorStep(int step)
		{
			// Only these seven steps may run on this screen.
			switch (step)
			{
			case 0:
			case 1:
			case 2:
			case 12:
			case 21:
			case 23:
			case 26:
				return true;
			default:
				return false;
			}
		}
		
		protected override void OnDestroy()
		{
			// Clearing the clip as well as stopping leaves the shared source empty for the next
			// screen.
			World.AudioSourceFx2.Stop();
			World.AudioSourceFx2.clip = null;
			this.ambientSource = null;
		}
		
		protected override bool IsContainsBackBtn()
		{
			return false;
		}
		
		/// <summary>
		/// The saved state is the panorama's current screen index, which LoadVillageScene restores.
		/// </summary>
		internal override object GetState()
		{
			return new PointData
			{
				point = UIDraggablePanel.mCurrentScreen
			};
		}
		
		internal override EScreenID ScreenID
		{
			get
			{
				return EScreenID.village;
			}
		}
		
		protected override float GetTimeFadeIn()
		{
			return 2.5f;
		}
		
		internal void LoadVillageScene(object state)
		{
			if (World.GetHudHandler() == null)
			{
				World.CreateDialog("GUIInterface/GUIHud", ScreenOptions.ScreenHud(), false);
			}
			else
			{
				World.GetHudHandler().SetHudState(HudMode.avatar);
			}
			World.GetHudHandler().RefreshHud();
			// A cached village UI is discarded when the screen is dirty and the player comes from
			// the mansion, so the branch below builds a new one.
			if (World.UiAnchorObject != null && World.IsScreenDirty && World.PreviousScreen == EScreenID.mansion)
			{
				if (World.UseDebugLog)
				{
					Debug.LogWarning("########################## Destroy !!!!!!!!!!!!!!!!!!!!");
				}
				UnityEngine.Object.Destroy(World.UiAnchorObject);
				World.UiAnchorObject = null;
			}
			World.PreviousScreen = EScreenID.village;
			// In other cases, a dirty screen with a cached UI reuses it, and arrows are
			// reinitialised only when no state was passed.
			if (World.IsScreenDirty && World.UiAnchorObject != null)
			{
				this.m_ScreenGameObject = World.UiAnchorObject;
				Camera.mainCamera.cullingMask = -1;
				if (state == null)
				{
					this.m_ScreenGameObject.BroadcastMessage("ReinitArrows");
				}
				World.ToggleTransition(false);
				BaseScreenHandler.InitScreenDecor();
				if (World.UseDebugLog)
				{
					Debug.LogWarning("############################   INIT Vill");
				}
			}
			else
			{
				// A freshly built UI goes on the Village layer and becomes the cached
				// UiAnchorObject for later visits.
				this.m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIVillage", ScreenOptions.Village(), false);
				this.m_ScreenGameObject.layer = LayerMask.NameToLayer("Village");
				World.UiAnchorObject = this.m_ScreenGameObject;
				if (World.UseDebugLog)
				{
					Debug.LogWarning("############################   Load Vill");
				}
				Camera.mainCamera.cullingMask = -1;
			}
			GameObject gameObject = GameObject.Find("VillagePanorama");
			if (gameObject != null)
			{
				SceneHandler component = gameObject.GetComponent<SceneHandler>();
				PointData pointData = null;
				// With PointData, the scroll position is restored only if the panel exists; any
				// other state resets it to screen 0.
				if (state != null && state is PointData)
				{
					pointData = (PointData)state;
					if (component != null && component.ScenePanel != null)
					{
						UIDraggablePanel.mCurrentScreen = pointData.point;
						if (component.ScenePanel != null)
						{
							component.ScenePanel.forceStart = true;
						}
					}
				}
				else
				{
					UIDraggablePanel.mCurrentScreen = 0;
				}
			}
		}
		
		internal override void Init(object state)
		{
			if (this == null)
			{
				return;
			}
			// Subscribers get a null sender and null args before any UI loads.
			if (VillageScreen.VillageEntered != null)
			{
				VillageScreen.VillageEntered(null, null);
			}
			this.LoadVillageScene(state);
			// The hero callback wrap is created once and shared with HeroScreen.cachedState.
			if (!this.m_CallBackWraps.ContainsKey("IntoScreenHero"))
			{
				HeroScreen.cachedState = new CallbackWrap();
				this.m_CallBackWraps.Add("IntoScreenHero", HeroScreen.cachedState);
			}
			// The backup is applied and cleared only when body, gender, name or race differs; a
			// backup that matches is kept.
			if (this.m_Char.m_BackUpChar != null && (this.m_Char.m_BackUpChar.UserBodyIndex != this.m_Char.GetBody() || this.m_Char.m_BackUpChar.UserGender != this.m_Char.CurrGender || this.m_Char.m_BackUpChar.UserName != this.m_Char.GetPlayerName() || this.m_Char.m_BackUpChar.UserRace != this.m_Char.CurrRace))
			{
				this.m_Char.SetBody(this.m_Char.m_BackUpChar.UserBodyIndex);
				this.m_Char.CurrGender = this.m_Char.m_BackUpChar.UserGender;
				this.m_Char.SetPlayerName(this.m_Char.m_BackUpChar.UserName);
				this.m_Char.CurrRace = this.m_Char.m_BackUpChar.UserRace;
				this.m_Char.m_BackUpChar = null;
			}
			if (World.PreviousScreen == EScreenID.invalid)
			{
				World.PreviousScreen = EScreenID.village;
			}
			World.PreviousScreen = EScreenID.village;
			ResourceHandler.SetBaseScreen(EScreenID.village);
			this.InitTutor();
			this.StartAmbience(null, null);
		}
		
		/// <summary>
		/// Starts the village ambience on the looping FX source; OnDestroy stops it.
		/// </summary>
		private void StartAmbience(object sender, EventArgs e)
		{
			World.PlayFx2("loc_sfx_" + this.ScreenID.ToString());
		}
		
		private void InitTutor()
		{
			// Setting IsBlocked first stops later Inits from checking the step again while the
			// flag stays set.
			if (this.m_Char.InTutorial && World.IsTutorialStepInRange() && !this.m_Char.IsBlocked)
			{
				this.m_Char.IsBlocked = true;
				uint num = World.Progression.GetStep();
				// The step before the current one is checked, so step 5 checks 4.
				World.CheckTutorialStep(num - 1u);
			}
		}
	}
