using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

    public partial class World : MonoBehaviour
    {
		#region WrapAssignDelegate logic
		/// <summary>
		/// Waits for the clip in m_Params to finish loading, polling every 10 ms, then calls
		/// Callback with the same wrapper. The callback is skipped only when the wrapper or its
		/// m_Params is null. A null clip holder or clip does not block it; the callback still fires
		/// at once.
		/// </summary>
		private IEnumerator WaitClipLoadRoutine(object Wrapped) {
			WrapAssignDelegate AssignWrap = (WrapAssignDelegate)Wrapped;
			SkeletonClipData ClipHolder = null;
			// The hard cast to SkeletonClipData throws if m_Params holds any other type, so
			// callers must pass a SkeletonClipData here.
			if (AssignWrap != null && AssignWrap.m_Params != null) {
				ClipHolder = (SkeletonClipData)AssignWrap.m_Params;
				if (ClipHolder != null && ClipHolder.clip != null) {
					while (!ClipHolder.clip.isLoaded) {
						yield return new WaitForSeconds(.01f);
					}
				}
				if (AssignWrap.Callback != null)
					AssignWrap.Callback(null, AssignWrap);
			}
			// Yields once more after the callback, so the coroutine ends one frame later.
			yield return 0;
		}	
		/// <summary>
		/// Waits the number of seconds boxed as a float in m_Params, then calls Callback with both
		/// arguments null. The unboxing needs an exact float; a boxed int or double throws.
		/// </summary>
		private IEnumerator WaitForTimeRoutine(object source) {
			WrapAssignDelegate assignWrap = (WrapAssignDelegate)source;
			yield return new WaitForSeconds((float) assignWrap.m_Params);
			if(assignWrap != null && assignWrap.Callback != null)
				assignWrap.Callback(null, null);
			yield return 0;
		}

		/// <summary>
		/// Polls every 50 ms until the main canvas object exists, then passes it to Callback. This
		/// never finishes if no object with that name ever appears.
		/// </summary>
		private IEnumerator WaitForCanvasRoutine(object source) {
			WrapAssignDelegate assignWrap = (WrapAssignDelegate)source;
			GameObject foundObject = null;
			while (foundObject == null)	{
				// GameObject.Find returns only active objects, so an inactive canvas keeps this
				// loop running.
				foundObject = GameObject.Find(ScreenOptions.GetGUICanvasName());
				yield return new WaitForSeconds(.05f);
			}
			if (assignWrap != null && assignWrap.Callback != null)
				assignWrap.Callback(foundObject, assignWrap);
			yield return 0;
		}
		/// <summary>
		/// Holds the callback while the current screen is merchant or market, checking once per
		/// second. The callback can therefore run up to a second after the player leaves.
		/// </summary>
		private IEnumerator WaitWhileShopRoutine(object source) {
			while (GetCurrentScreen() == EScreenID.merchant || GetCurrentScreen() == EScreenID.market) {
				yield return new WaitForSeconds(1.0f);
			}
			// The type check lets callers pass null or a non-wrapper object; the wait still
			// happens but no callback is made.
			if (source != null && source is WrapAssignDelegate) {
				WrapAssignDelegate assignWrap = (WrapAssignDelegate)source;
				if (assignWrap.Callback != null)
					assignWrap.Callback(null, assignWrap);
			}
			yield return 0;
		}

		/// <summary>
		/// Polls every 100 ms until the tutorial flag on Instance.Character clears, then calls
		/// Callback.
		/// </summary>
		private IEnumerator WaitWhileInTutorialRoutine(object source) {
			WrapAssignDelegate assignWrap = (WrapAssignDelegate)source;
			while (Instance.Character.InTutorial) {
				yield return new WaitForSeconds(0.1f);
			}
			if (assignWrap != null && assignWrap.Callback != null)
				assignWrap.Callback(null, assignWrap);
			yield return 0;
		}
		#endregion
    }

    /// <summary>
    /// Pairs a callback with one untyped argument for the coroutines above. Each coroutine casts
    /// m_Params to the type it expects.
    /// </summary>
    public class WrapAssignDelegate
    {
        public AssignDelegate Callback = null;
        public object         m_Params = null;

        public WrapAssignDelegate(AssignDelegate ad, object p)
        {
            Callback = ad;
            m_Params = p;
        }
    };

    /// <summary>
    /// Counter bundled with an event handler and a free-form tag.
    /// </summary>
    public class WrapCounter
    {
        public int counter = 0;
        public EventHandler evnt = null;
        public object Tag = null;
    };

    /// <summary>
    /// Progress state for a group of downloads. PendingLinks is not created here, so Remove and
    /// IsEmpty throw until a caller assigns it.
    /// </summary>
    public class WrapData
    {
        internal float Speed = 0f;
        internal int Progress;
        internal int Total;
        internal string Title = string.Empty;
        internal string Description = string.Empty;
        internal EventHandler Completed;
        internal ArrayList Links = new ArrayList();

        internal ArrayList PendingLinks;
        internal bool IsLoading = false;
        internal UIProgressBarColored ProgressBar = null;
        /// <summary>
        /// Address the links are downloaded from; each link name is appended to it.
        /// </summary>
        internal string BaseUrl = string.Empty;
        /// <summary>
        /// Number of large files in the group, as text.
        /// </summary>
        internal string BigFiles = string.Empty;

        /// <summary>
        /// ArrayList.Remove drops only the first equal entry and does nothing if the string is
        /// absent.
        /// </summary>
        internal void Remove(string str) {
            PendingLinks.Remove(str);
        }

        /// <summary>
        /// True once every pending link has been removed.
        /// </summary>
        internal bool IsEmpty()
        {
            return PendingLinks.Count == 0;
        }
    };

    /// <summary>
    /// One download entry belonging to a WrapData group. Status starts as invalid and Order
    /// defaults to 0.
    /// </summary>
    public class WrapLinkData
    {
        internal WrapData Owner = null;
        internal string LinkName = string.Empty;
        internal string PackPath = string.Empty;
        internal EventHandler Callback = null;
        internal AssetLoadState Status = AssetLoadState.invalid;
        internal WWW Download;
        /// <summary>
        /// Weight given by the caller in the constructor.
        /// </summary>
        internal float Coefficient;
        internal int Order;
        internal string Label = string.Empty;

        public WrapLinkData(WrapData _e, float _coeff, string _name_lnk, string _path_pack, EventHandler _callbak)
        {
            Owner = _e;
            LinkName = _name_lnk;
            PackPath = _path_pack;
            Callback = _callbak;
            Coefficient = _coeff;
        }
    };

    /// <summary>
    ///     Параметры для окна сообщения.
    /// </summary>
    public class WrapWndParams
    {
        /// <summary>
        ///     Кастомный шрифт для reportWindown
        /// </summary>
        internal string IconName = "ib_notice";

        /// <summary>
        ///     Текст сообщения(заголовок).
        /// </summary>
        internal string Message = String.Empty;

        /// <summary>
        ///     Текст сообщения.
        /// </summary>
        internal string Caption = String.Empty;

        /// <summary>
        ///     Массив кнопок.
        /// </summary>
        internal ArrayList Buttons;

        /// <summary>
        ///     Параметры.
        /// </summary>
        internal Dictionary<string, object> Values;

        /// <summary>
        ///     Ссылка на делегат.
        /// </summary>
        internal ButtonResultHandler ResultHandler;

        /// <summary>
        ///     звук, появления окна.
        /// </summary>
        internal EDialogSound sound = EDialogSound.ui_pop_up;

        /// <summary>
        ///     Ссылка на прогрузчик, если (null == Context) то, не чего не ждём.
        /// </summary>
        internal object Context = null;

        /// <summary>
        ///     Идентификатор ресурса который нужно заменить во время окна сообщения(по идее с низу кнопок).
        /// </summary>
        internal int WindowId = 147;

        /// <summary>
        ///     Параметры прогружаемого окна.
        /// </summary>
        internal WindowProperties Properties = null;

        /// <summary>
        /// Free-form payload for the window.
        /// </summary>
        internal object Data;

        /// <summary>
        ///     Окно свойств, может работать с IInventoryItem, который ретурнит свойства шмотки, криста, или любого итема.
        /// </summary>
        internal bool Closable = false;

        /// <summary>
        ///     Закрывает окошко по клику не на кнопк.(не работает при наличии кнопк)
        /// </summary>
        internal bool Modal = false;

        /// <summary>
        ///     не работает отключить все кнопки и при наличии ресурса/прогрузчика можно будет провести различные анимации.
        /// </summary>
        internal bool Blocking = false;

        /// <summary>
        ///     Скейл strText.
        /// </summary>
        internal float TextScale = 1.2f;

        /// <summary>
        /// Defaults to false.
        /// </summary>
        internal bool AutoHide;

        /// <summary>
        ///     Центровка текста в окошке сообщений, вверх по игрику можно расширить.
        /// </summary>
        internal ETextPivot TextPivot = ETextPivot.center;

        /// <summary>
        /// Every window starts with a single Ok button, so callers replace or extend Buttons for
        /// other layouts.
        /// </summary>
        internal WrapWndParams() {
            Buttons = new ArrayList{ EButton.Ok };
        }

        /// <summary>
        /// Same default button list, but with a caller-chosen resource id instead of 147.
        /// </summary>
        internal WrapWndParams(int _wnd_custom_id)
        {
            Buttons = new ArrayList { EButton.Ok };
            WindowId = _wnd_custom_id;
        }

        /// <summary>
        ///     Для расширения параметров.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        internal void AddParam(string name, object val)
        {
            // Values is created lazily on the first call. Dictionary.Add throws on a repeated
            // name, so each name can be added only once.
            if (null == Values) Values = new Dictionary<string, object>();
            Values.Add(name, val);
        }
    };
