/*
 * Tweens a RectTransform's anchored position, local scale or CanvasGroup alpha between configured
 * start and end values. Play chooses a helper by animationMode. Mode 0 runs forward, mode 1 runs
 * backward only for PingPong and EndPlay, and Once and StartPlay in mode 1 skip straight to the
 * callback. Each helper stores per-step and end closures in onPlayEvent and onPlayEnd, then
 * ExecuteCoroutine hands them to HTimer coroutines after delayTime. With isEditor set, only the
 * closures are installed. Stop and Resume set values directly without tweening.
 */
using UnityEngine;
using System;

public class UIAnimation : MonoBehaviour
{
	/// <summary>
	/// In the helpers, EndPlay in mode 0 skips the forward tween and calls back at once, and only
	/// PingPong and EndPlay tween in mode 1.
	/// </summary>
	public enum PlayMode
	{
		//执行一次
		Once,
		//往返
		PingPong,
		/// <summary>
		/// 伴随开始而执行
		/// 前面停止代表前面动画在退，后面动画向前进
		/// </summary>
		StartPlay,

		/// <summary>
		/// 伴随结束而执行
		/// 前面停止代表后面动画在向前进，前面正在逆反
		/// </summary>
		EndPlay
	}

	/// <summary>
	/// Rotation has no case in Play, Stop or Resume, so it does nothing and never invokes the
	/// callback. Nothing just runs the callback.
	/// </summary>
	public enum AnimatonMode
	{
		Nothing,
		Move,
		Scale,
		Alpha,
		Rotation,
	}


	///<summary>
	///动画模式
	///<summary>
	public AnimatonMode animationMode;

	///<summary>
	///执行动画的目标对象，支持IUIProperity接口对象
	///<summary>
	public RectTransform targetRect;


	///<summary>
	///动画执行模式
	///<summary>
	public PlayMode playMode;


	///<summary>
	///动画独立性，用于自由执行动画的控制
	///<summary>
	public bool independence = false;

	///<summary>
	///动画执行是否基于时间曲线
	///<summary>
	public bool isCurve = false;

	///<summary>
	///单次执行时间，单位秒
	///<summary>
	public float time;

	///<summary>
	///延迟触发时间
	///<summary>
	public float delayTime;

	///<summary>
	///透明度目标值，0-1
	///<summary>
	[Range(0, 1)]
	public float targetAplha;

	///<summary>
	///动画时间控制曲线
	///<summary>
	public AnimationCurve curve;




	///<summary>
	///开始坐标 默认用lcoal坐标
	///<summary>
	public Vector3 originPos;
	///<summary>
	///结束坐标
	///<summary>
	public Vector3 finalPos;

	///<summary>
	///开始尺寸
	///<summary>
	public Vector2 originSize;
	///<summary>
	/// 结束尺寸
	///<summary>
	public Vector2 finalSize;



	/// <summary>
	/// Both delegates are overwritten by every Play that tweens, so handlers assigned from outside
	/// are replaced.
	/// </summary>
	public Action<float, float> onPlayEvent;

	public Action onPlayEnd;



	/// <summary>
	/// In Move mode the target starts at finalPos. The Vector3 converts to the Vector2
	/// anchoredPosition, dropping z.
	/// </summary>
	private void Start()
	{
		switch (animationMode)
		{
			case AnimatonMode.Nothing:
				break;
			case AnimatonMode.Move:
				targetRect.anchoredPosition = finalPos;
				break;
			case AnimatonMode.Scale:
				break;
			case AnimatonMode.Alpha:
				break;
			default:
				break;
		}
	}


	private void Update()
	{

	}

	///<summary>
	///执行动画
	///<summary>
	public void Play(Action action, int mode, bool isEditor = false)
	{
		// A missing target returns without invoking the callback.
		if (targetRect == null)
		{
			return;

		}

		switch (animationMode)
		{
			case AnimatonMode.Nothing:
				ExecuteAction(action);
				break;
			case AnimatonMode.Move:
				Move(action, mode, isEditor);
				break;
			case AnimatonMode.Scale:
				Scale(action, mode, isEditor);
				break;
			case AnimatonMode.Alpha:
				Alpha(action, mode, isEditor);
				break;
			default:
				break;
		}

	}

	public void Stop()
	{
		if (targetRect == null)
		{
			return;

		}

		switch (animationMode)
		{
			case AnimatonMode.Nothing:
				break;
			case AnimatonMode.Move:
				targetRect.anchoredPosition3D = finalPos;
				break;
			case AnimatonMode.Scale:
				targetRect.localScale = finalSize;
				break;
			case AnimatonMode.Alpha:
				CanvasGroup canvasGroup = targetRect.GetComponent<CanvasGroup>();
				if (canvasGroup != null)
				{
					canvasGroup.alpha = 1;
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Mode 0 sets the tween's start state and mode 1 the end state. Move and Scale ignore any
	/// other mode, while Alpha treats every non-zero mode as 1.
	/// </summary>
	public void Resume(int mode)
	{
		if (targetRect == null)
		{
			return;

		}

		switch (animationMode)
		{
			case AnimatonMode.Nothing:
				break;
			case AnimatonMode.Move:
				if (mode == 0)
				{
					targetRect.anchoredPosition3D = originPos;

				}
				else if (mode == 1)
				{
					targetRect.anchoredPosition3D = finalPos;
				}
				break;
			case AnimatonMode.Scale:
				if (mode == 0)
				{
					targetRect.localScale = originSize;

				}
				else if (mode == 1)
				{
					targetRect.localScale = finalSize;
				}
				break;
			case AnimatonMode.Alpha:
				CanvasGroup canvasGroup = targetRect.GetComponent<CanvasGroup>();
				if (canvasGroup != null)
				{
					canvasGroup.alpha = mode == 0 ? targetAplha : 1;
				}
				break;
			default:
				break;
		}
	}


	private void ExecuteAction(Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	private void ExecuteCoroutine(int mode)
	{
		// startTime is captured here, before the delay, and passed to every onPlayEvent call.
		float startTime = Time.time;
		// During a delay the target is first set to the tween's starting value: origin for mode 0,
		// final for mode 1.
		if (delayTime > 0)
			Resume(mode);
		StartCoroutine(HTimer.Timing(delayTime, () =>
		{
			StartCoroutine(HTimer.InTimingPa(time, (t) =>
			{
				if (onPlayEvent != null)
				{
					onPlayEvent(t, startTime);

				}
			}, () =>
			{
				if (onPlayEnd != null)
				{
					onPlayEnd();
				}
			}));
		}));

	}

	/// <summary>
	/// The fraction is t / time, so time must be above zero. With time 0.5 and t 0.25 the target
	/// sits halfway from originPos to finalPos; with isCurve the fraction goes through
	/// curve.Evaluate first.
	/// </summary>
	private void Move(Action action, int mode, bool isEditor = false)
	{
		if (mode == 0)
		{
			if (playMode == PlayMode.EndPlay)
			{
				// EndPlay in forward mode snaps to the end state and calls back without tweening.
				targetRect.anchoredPosition3D = finalPos;
				ExecuteAction(action);
				return;
			}

			targetRect.anchoredPosition3D = originPos;
			onPlayEvent = (t, startTime) =>
		   {
			   if (!isCurve)
			   {
				   targetRect.anchoredPosition3D = Vector2.Lerp(originPos, finalPos, t / time);
			   }
			   else
			   {
				   targetRect.anchoredPosition3D = Vector2.Lerp(originPos, finalPos, curve.Evaluate(t / time));
			   }
		   };
			onPlayEnd = () =>
		   {
			   targetRect.anchoredPosition3D = finalPos;
			   ExecuteAction(action);
		   };

			if (!isEditor)
			{
				ExecuteCoroutine(mode);
			}

		}
		else if (mode == 1)
		{
			// Once and StartPlay do not tween backward; the callback runs immediately and the
			// position stays unchanged.
			if (playMode == PlayMode.Once)
			{
				ExecuteAction(action);
			}
			else if (playMode == PlayMode.StartPlay)
			{
				ExecuteAction(action);
			}
			else
			{
				targetRect.anchoredPosition3D = finalPos;
				onPlayEvent = (t, startTime) =>
			   {
				   if (!isCurve)
				   {
					   targetRect.anchoredPosition3D = Vector2.Lerp(finalPos, originPos, t / time);
				   }
				   else
				   {
					   targetRect.anchoredPosition3D = Vector2.Lerp(finalPos, originPos, curve.Evaluate(t / time));
				   }
			   };
				onPlayEnd = () =>
				{
					targetRect.anchoredPosition3D = originPos;
					ExecuteAction(action);
				};
				if (!isEditor)
				{
					ExecuteCoroutine(mode);

				}

			}
		}
	}

	private void Scale(Action action, int mode, bool isEditor = false)
	{
		if (mode == 0)
		{
			// Unlike Move, EndPlay here calls back without snapping the scale to finalSize.
			if (playMode == PlayMode.EndPlay)
			{
				ExecuteAction(action);
				return;
			}

			targetRect.localScale = originSize;
			onPlayEvent = (t, startTime) =>
		   {
			   if (!isCurve)
			   {
				   targetRect.localScale = Vector2.Lerp(originSize, finalSize, t / time);
			   }
			   else
			   {
				   targetRect.localScale = Vector2.Lerp(originSize, finalSize, curve.Evaluate(t / time));
			   }
		   };
			onPlayEnd = () =>
		   {
			   targetRect.localScale = finalSize;
			   ExecuteAction(action);
		   };
			if (!isEditor)
			{
				ExecuteCoroutine(mode);
			}

		}
		else if (mode == 1)
		{
			if (playMode == PlayMode.Once)
			{
				ExecuteAction(action);
			}
			else if (playMode == PlayMode.StartPlay)
			{
				ExecuteAction(action);
			}
			else
			{
				// Reverse scaling starts from whatever scale the target has; it is not first set
				// to finalSize as Move does for its position.
				onPlayEvent = (t, startTime) =>
			   {
				   if (!isCurve)
				   {
					   targetRect.localScale = Vector2.Lerp(finalSize, originSize, t / time);
				   }
				   else
				   {
					   targetRect.localScale = Vector2.Lerp(finalSize, originSize, curve.Evaluate(t / time));
				   }
			   };
				onPlayEnd = () =>
				{
					targetRect.localScale = originSize;
					ExecuteAction(action);
				};
				if (!isEditor)
				{
					ExecuteCoroutine(mode);
				}

			}
		}
	}

	private void Alpha(Action action, int mode, bool isEditor = false)
	{
		// A CanvasGroup is added on first use, so later Stop and Resume calls find one.
		var canvasGroup = targetRect.GetComponent<CanvasGroup>();
		if (canvasGroup == null)
		{
			canvasGroup = targetRect.gameObject.AddComponent<CanvasGroup>();
		}
		if (mode == 0)
		{
			if (playMode == PlayMode.EndPlay)
			{
				ExecuteAction(action);
				return;
			}

			// Fades in from targetAplha to 1. With targetAplha 0.2 and t / time 0.5, alpha is 0.6.
			onPlayEvent = (t, startTime) =>
			{
				if (!isCurve)
				{
					canvasGroup.alpha = Mathf.Lerp(targetAplha, 1, t / time);
				}
				else
				{
					canvasGroup.alpha = Mathf.Lerp(targetAplha, 1, curve.Evaluate(t / time));
				}
			};
			onPlayEnd = () =>
		   {
			   canvasGroup.alpha = 1;
			   ExecuteAction(action);
		   };
			if (!isEditor)
			{
				ExecuteCoroutine(mode);
			}

		}
		else if (mode == 1)
		{
			// Hides at once with alpha 0, not targetAplha.
			if (playMode == PlayMode.Once || playMode == PlayMode.StartPlay)
			{
				//代表直接的任务消失
				canvasGroup.alpha = 0;

				ExecuteAction(action);


			}
			else
			{
				// Fades from 1 to targetAplha and ends exactly at targetAplha.
				onPlayEvent = (t, startTime) =>
				{
					if (!isCurve)
					{
						canvasGroup.alpha = Mathf.Lerp(1, targetAplha, t / time);
					}
					else
					{
						canvasGroup.alpha = Mathf.Lerp(1, targetAplha, curve.Evaluate(t / time));
					}
				};
				onPlayEnd = () =>
				{
					canvasGroup.alpha = targetAplha;
					ExecuteAction(action);
				};
				if (!isEditor)
				{
					ExecuteCoroutine(mode);
				}

			}
		}
	}

	private void ReverseEndPlay()
	{
	}
}
