/*
 * Runs automated checks of button behaviour by sending synthetic pointer events instead of waiting
 * for real input. Each public Test method usually clears the press counters first. It then starts
 * a coroutine that sends pointer down, waits a set hold time and sends pointer up. Nested
 * callbacks then inspect the tween scale, the toggle state and the counters. The counters rise
 * only through the public On… handlers, which also refresh an on-screen summary. Each result goes
 * to an Action<bool, string>: false with a reason at the first failed check, or true with null.
 * All tests share one set of counters, so running two at once mixes their counts.
 */
using System;
using System.Collections;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;


namespace GARRAREX.UI.Panels
{
    public class Panel_Stabilisation_Button : Panel
    {
        private const string RESOURCE_MODEL_PATH = "UI/Overhaul/Panels/Testing/LoadResourceButtonTest";

        [SerializeField] private GARRAREXButton m_BtnSimple;
        [SerializeField] private GARRAREXButton m_BtnMultiPress;
        [SerializeField] private GARRAREXButton m_BtnToggle;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtButtonPressCount;

        [SerializeField] private GARRAREXButton m_BackButton;

        /// <summary>
        /// The counters belong to the whole panel, not to one button. Every test reads these same
        /// five values.
        /// </summary>
        private int m_SinglePressed;
        private int m_DoublePressed;
        private int m_LongPressBegin;
        private int m_LongPressHold;
        private int m_LongPressEnd;

        /// <summary>
        /// Holds the simple button for 0.25 s. At release the tween target must still be shrunk and
        /// OnClick already counted. Then, 0.2 s later (0.45 s after the press), the scale must be
        /// back to Vector3.one.
        /// </summary>
        public void TestSimplePress(Action<bool, string> callback)
        {
            ResetPressCount();

            StartCoroutine(SimulateButtonPress(m_BtnSimple, 0.25f, () =>
                               {
                                   // This check runs at the moment of pointer up. A scale of
                                   // exactly one here means the press animation had no visible
                                   // effect.
                                   if (m_BtnSimple.m_TweenTarget.localScale == Vector3.one)
                                   {
                                       callback?.Invoke(false, "TweenTarget have not scaled down!");
                                       return;
                                   }

                                   if (m_SinglePressed < 1)
                                   {
                                       callback?.Invoke(false, "OnClick is not invoked");
                                       return;
                                   }

                                   // The extra 0.2 s gives the release animation time to return
                                   // the scale. Unity's Vector3 == compares approximately, so a
                                   // tiny tween residue still counts as restored.
                                   StartCoroutine(WaitForSecond(0.2f, () =>
                                                               {
                                                                   if (m_BtnSimple.m_TweenTarget.localScale != Vector3.one)
                                                                   {
                                                                       callback?.Invoke(false, "TweenTarget have not restored to 1");
                                                                       return;
                                                                   }

                                                                   callback?.Invoke(true, null);
                                                               }));
                               }));
        }

        /// <summary>
        /// A 0.05 s press is too short for the click to be reported by release time, so OnClick
        /// must not have fired yet when the pointer goes up. By the check 0.5 s later, the scale
        /// must be restored and the click counted.
        /// </summary>
        public void TestQuickRelease(Action<bool, string> callback)
        {
            ResetPressCount();

            StartCoroutine(SimulateButtonPress(m_BtnSimple, 0.05f, () =>
                               {
                                   if (m_BtnSimple.m_TweenTarget.localScale == Vector3.one)
                                   {
                                       callback?.Invoke(false, "TweenTarget have not scaled down!");
                                       return;
                                   }

                                   if (m_SinglePressed > 0)
                                   {
                                       callback?.Invoke(false, "OnClick is invoked before the animation is ended");
                                       return;
                                   }

                                   // Both the restored scale and the later OnClick must be present
                                   // by this point. A click that never arrives fails with its own
                                   // message.
                                   StartCoroutine(WaitForSecond(0.5f, () =>
                                                               {
                                                                   if (m_BtnSimple.m_TweenTarget.localScale != Vector3.one)
                                                                   {
                                                                       callback?.Invoke(false, "TweenTarget have not restored to 1");
                                                                       return;
                                                                   }

                                                                   if (m_SinglePressed < 1)
                                                                   {
                                                                       callback?.Invoke(false, "OnClick is not invoked even though the animation is ended");
                                                                       return;
                                                                   }

                                                                   callback?.Invoke(true, null);
                                                               }));
                               }));
        }

        /// <summary>
        /// Sends only pointer down, never pointer up. After 0.1 s it switches the GameObject off
        /// and on in the same frame. The scale must be one straight afterwards, so the button has
        /// to reset its tween target during disable or enable, not over later frames.
        /// </summary>
        public void TestScaleAfterDisable(Action<bool, string> callback)
        {
            SimulatePointerDown(m_BtnSimple);
            StartCoroutine(WaitForSecond(0.1f, () =>
                                               {
                                                   if (m_BtnSimple.m_TweenTarget.localScale == Vector3.one)
                                                   {
                                                       callback?.Invoke(false, "TweenTarget have not scaled down!");
                                                       return;
                                                   }

                                                   // Unity calls OnDisable and OnEnable synchronously
                                                   // inside these SetActive calls. Any reset they
                                                   // perform is therefore visible to the check that
                                                   // follows.
                                                   m_BtnSimple.gameObject.SetActive(false);
                                                   m_BtnSimple.gameObject.SetActive(true);

                                                   if (m_BtnSimple.m_TweenTarget.localScale != Vector3.one)
                                                   {
                                                       callback?.Invoke(false, "TweenTarget have not restored to 1");
                                                       return;
                                                   }

                                                   callback?.Invoke(true, null);
                                               }));
        }

        /// <summary>
        /// Presses the simple button for 0.25 s, then releases it over a different object. A
        /// cancelled click leaves the single-press counter at zero, which is the pass condition.
        /// </summary>
        public void TestDragOff(Action<bool, string> callback)
        {
            ResetPressCount();

            StartCoroutine(SimulateButtonDragOff(m_BtnSimple, 0.25f, () =>
                               {
                                   if (m_SinglePressed > 0)
                                   {
                                       callback?.Invoke(false, "OnClick invoked while it should have canceled");
                                       return;
                                   }

                                   callback?.Invoke(true, null);
                               }));
        }

        /// <summary>
        /// Uses the multi-press button with a 0.25 s hold. The pass condition is exactly one single
        /// press and no double-press or long-press events. The counts are read straight after
        /// pointer up with no extra wait, so the single press must be reported by then.
        /// </summary>
        public void TestSinglePress(Action<bool, string> callback)
        {
            ResetPressCount();

            StartCoroutine(SimulateButtonPress(m_BtnMultiPress, 0.25f, () =>
                               {
                                   if (m_SinglePressed < 1)
                                   {
                                       callback?.Invoke(false, "Single press is not invoked");
                                       return;
                                   }

                                   if (m_SinglePressed > 1)
                                   {
                                       callback?.Invoke(false, "Single press is invoked more than once");
                                       return;
                                   }

                                   if (m_DoublePressed > 0)
                                   {
                                       callback?.Invoke(false, "Double press is invoked unexpectedly");
                                       return;
                                   }

                                   if (m_LongPressBegin > 0 || m_LongPressHold > 0 || m_LongPressEnd > 0)
                                   {
                                       callback?.Invoke(false, "Long press is invoked unexpectedly");
                                       return;
                                   }

                                   callback?.Invoke(true, null);
                               }));
        }

        /// <summary>
        /// Performs two presses back to back: a 0.15 s press, then a 0.25 s press started from the
        /// first one's callback, so there is no gap between them. To pass, the total must be
        /// exactly one single press and one double press, and no long-press event may fire.
        /// </summary>
        public void TestDoublePress(Action<bool, string> callback)
        {
            ResetPressCount();

            StartCoroutine(SimulateButtonPress(m_BtnMultiPress, 0.15f, () =>
                               {
                                   StartCoroutine(SimulateButtonPress(m_BtnMultiPress, 0.25f, () =>
                                                      {
                                                          if (m_SinglePressed < 1)
                                                          {
                                                              callback?.Invoke(false, "Single press is not invoked");
                                                              return;
                                                          }

                                                          if (m_SinglePressed > 1)
                                                          {
                                                              callback?.Invoke(false, "Single press is invoked more than once");
                                                              return;
                                                          }

                                                          if (m_DoublePressed < 1)
                                                          {
                                                              callback?.Invoke(false, "Double press is not invoked");
                                                              return;
                                                          }

                                                          if (m_DoublePressed > 1)
                                                          {
                                                              callback?.Invoke(false, "Double press is invoked more than once");
                                                              return;
                                                          }

                                                          if (m_LongPressBegin > 0 || m_LongPressHold > 0 || m_LongPressEnd > 0)
                                                          {
                                                              callback?.Invoke(false, "Long press is invoked unexpectedly");
                                                              return;
                                                          }

                                                          callback?.Invoke(true, null);
                                                      }));
                               }));
        }

        /// <summary>
        /// Holds the multi-press button for 1 s; the int literal converts to the float hold time.
        /// Long press begin and end must each fire exactly once. Hold is only required at least
        /// once, so repeated hold events still pass. No single or double press may be counted.
        /// </summary>
        public void TestLongPress(Action<bool, string> callback)
        {
            ResetPressCount();
            StartCoroutine(SimulateButtonPress(m_BtnMultiPress, 1, () =>
                               {
                                   if (m_SinglePressed > 0)
                                   {
                                       callback?.Invoke(false, "Single press is invoked unexpectedly");
                                       return;
                                   }

                                   if (m_DoublePressed > 0)
                                   {
                                       callback?.Invoke(false, "Double press is invoked unexpectedly");
                                       return;
                                   }

                                   if (m_LongPressBegin < 1)
                                   {
                                       callback?.Invoke(false, "Long press begin is not invoked");
                                       return;
                                   }

                                   if (m_LongPressBegin > 1)
                                   {
                                       callback?.Invoke(false, "Long press begin is invoked more than once");
                                       return;
                                   }

                                   if (m_LongPressHold < 1)
                                   {
                                       callback?.Invoke(false, "Long press hold is not invoked");
                                       return;
                                   }

                                   if (m_LongPressEnd < 1)
                                   {
                                       callback?.Invoke(false, "Long press end is not invoked");
                                       return;
                                   }

                                   if (m_LongPressEnd > 1)
                                   {
                                       callback?.Invoke(false, "Long press end is invoked more than once");
                                       return;
                                   }

                                   callback?.Invoke(true, null);
                               }));
        }

        /// <summary>
        /// Checks the setup first: the button must be in toggle mode and have at least one toggle
        /// graphic, with none of them null. After that, each of two 0.25 s presses must flip
        /// ToggleActive, leave every graphic's activeSelf equal to the new state and add one
        /// OnClick. After both presses the state is back where it started and the single count is
        /// 2.
        /// </summary>
        public void TestToggle(Action<bool, string> callback)
        {
            ResetPressCount();

            if (!m_BtnToggle.IsToggle || m_BtnToggle.ToggleGraphics.Count < 1 || m_BtnToggle.ToggleGraphics.Contains(null))
            {
                callback?.Invoke(false, "Toggle setup incorrectly");
                return;
            }

            var toggleState = m_BtnToggle.ToggleActive;
            // List.Find returns the first graphic whose active flag differs from the state, or
            // null. A Unity object converts to true only when it is non-null and not destroyed, so
            // this branch runs when any graphic is mismatched.
            if (m_BtnToggle.ToggleGraphics.Find(x => x.gameObject.activeSelf != toggleState))
            {
                callback?.Invoke(false, "The toggle graphic does not match with the toggle state");
                return;
            }

            StartCoroutine(SimulateButtonPress(m_BtnToggle, 0.25f, () =>
                               {
                                   if (toggleState == m_BtnToggle.ToggleActive)
                                   {
                                       callback?.Invoke(false, "Failed to change the toggle state after the first button press");
                                       return;
                                   }

                                   // toggleState is refreshed after each press so that the next
                                   // comparison uses the post-press value. The Find predicates
                                   // capture this same local, so they see the update.
                                   toggleState = m_BtnToggle.ToggleActive;
                                   if (m_BtnToggle.ToggleGraphics.Find(x => x.gameObject.activeSelf != toggleState))
                                   {
                                       callback?.Invoke(false, "The toggle graphic does not match with the toggle state after the first button press");
                                       return;
                                   }

                                   if (m_SinglePressed < 1)
                                   {
                                       callback?.Invoke(false, "OnClick is not invoked after the first button press");
                                       return;
                                   }

                                   StartCoroutine(SimulateButtonPress(m_BtnToggle, 0.25f, () =>
                                                      {
                                                          if (toggleState == m_BtnToggle.ToggleActive)
                                                          {
                                                              callback?.Invoke(false, "Failed to change the toggle state after the second button press");
                                                              return;
                                                          }

                                                          toggleState = m_BtnToggle.ToggleActive; 
                                                          if (m_BtnToggle.ToggleGraphics.Find(x => x.gameObject.activeSelf != toggleState))
                                                          {
                                                              callback?.Invoke(false, "The toggle graphic does not match with the toggle state after the second button press");
                                                              return;
                                                          }

                                                          // This counter accumulates across both presses, so a
                                                          // value of 2 here means one click per press.
                                                          if (m_SinglePressed < 2)
                                                          {
                                                              callback?.Invoke(false, "OnClick is not invoked after the second button press");
                                                              return;
                                                          }

                                                          callback?.Invoke(true, null);
                                                      }));
                               })
            );
        }

        /// <summary>
        /// ZString.Format builds the five-line summary. It is called after every counter change, so
        /// the label always matches the current counts.
        /// </summary>
        private void UpdateButtonPressText()
        {
            m_TxtButtonPressCount.text = ZString.Format("SinglePress: {0}\nDoublePress: {1}\nLongPressBegin: {2}\nLongPressHold: {3}\nLongPressEnd: {4}", m_SinglePressed, m_DoublePressed, m_LongPressBegin, m_LongPressHold, m_LongPressEnd);
        }

        /// <summary>
        /// Zeroes all five counters and refreshes the label. Every test except
        /// TestScaleAfterDisable calls this first, so presses from earlier runs do not leak into
        /// its checks.
        /// </summary>
        public void ResetPressCount()
        {
            m_SinglePressed = 0;
            m_DoublePressed = 0;
            m_LongPressBegin = 0;
            m_LongPressHold = 0;
            m_LongPressEnd = 0;

            UpdateButtonPressText();
        }

        /// <summary>
        /// Builds a minimal PointerEventData aimed at the button: the current raycast, the press
        /// raycast and pointerPress all name the button's GameObject. The event is delivered
        /// straight to OnPointerDown, without going through the EventSystem's raycasting.
        /// </summary>
        private void SimulatePointerDown(GARRAREXButton button)
        {
            var dataRay = new RaycastResult
                          {
                              worldPosition = button.transform.position,
                              gameObject = button.gameObject
                          };

            var eventData = new PointerEventData(EventSystem.current)
                            {
                                pointerCurrentRaycast = dataRay,
                                pointerPressRaycast = dataRay,
                                pointerPress = dataRay.gameObject
                            };
            
            button.OnPointerDown(eventData);
        }

        /// <summary>
        /// Works like SimulatePointerDown, except that the raycasts and pointerPress name the given
        /// object. This lets a caller release over something other than the button.
        /// </summary>
        private void SimulatePointerUp(GARRAREXButton button, GameObject raycastObj)
        {
            var dataRay = new RaycastResult
                          {
                              worldPosition = raycastObj.transform.position,
                              gameObject = raycastObj
                          };

            var eventData = new PointerEventData(EventSystem.current)
                            {
                                pointerCurrentRaycast = dataRay,
                                pointerPressRaycast = dataRay,
                                pointerPress = dataRay.gameObject
                            };

            button.OnPointerUp(eventData);
        }

        /// <summary>
        /// The coroutine sends pointer down, waits releaseTime, sends pointer up over the button
        /// itself, then invokes the callback. WaitForSeconds uses scaled time, so a Time.timeScale
        /// other than 1 stretches or shrinks every hold and wait.
        /// </summary>
        private IEnumerator SimulateButtonPress(GARRAREXButton button, float releaseTime, Action callback)
        {
            SimulatePointerDown(button);
            yield return new WaitForSeconds(releaseTime);
            SimulatePointerUp(button, button.gameObject);

            callback?.Invoke();
        }

        /// <summary>
        /// Runs the same sequence, but the release raycast names this panel's own GameObject, so
        /// the pointer is released off the button.
        /// </summary>
        private IEnumerator SimulateButtonDragOff(GARRAREXButton button, float releaseTime, Action callback)
        {
            SimulatePointerDown(button);
            yield return new WaitForSeconds(releaseTime);
            SimulatePointerUp(button, gameObject);

            callback?.Invoke();
        }

        /// <summary>
        /// A plain delay, used between a release and a follow-up check.
        /// </summary>
        private IEnumerator WaitForSecond(float releaseTime, Action callback)
        {
            yield return new WaitForSeconds(releaseTime);
            callback?.Invoke();
        }

        /// <summary>
        /// The five On… handlers each increment one counter and refresh the label. The tests learn
        /// about button events only through these methods.
        /// </summary>
        public void OnSinglePressed()
        {
            m_SinglePressed++;
            UpdateButtonPressText();
        }

        public void OnDoublePressed()
        {
            m_DoublePressed++;
            UpdateButtonPressText();
        }

        public void OnLongPressBegin()
        {
            m_LongPressBegin++;
            UpdateButtonPressText();
        }

        public void OnLongPressHold()
        {
            m_LongPressHold++;
            UpdateButtonPressText();
        }

        public void OnLongPressEnd()
        {
            m_LongPressEnd++;
            UpdateButtonPressText();
        }

        /// <summary>
        /// The back listener is attached here, and the counters are zeroed so the label shows a
        /// clean state when the panel opens.
        /// </summary>
        private void Start()
        {
            m_BackButton.AddPersistentListener(OnBack);
            ResetPressCount();
        }

        /// <summary>
        /// Pops this panel and pushes the stabilisation menu again, this time with no relationship
        /// argument.
        /// </summary>
        private void OnBack()
        {
            Services.UIManager.Pop(this, true);
            Services.UIManager.Push<Panel_Stabilisation>();
        }
    }
}
