/*
 * Draws a full-screen button that, when clicked with both text assets assigned, parses the input
 * JSON and a command file whose "tests" list holds entries with "exp" and "result" strings. Each
 * expression is run through JeeQuery.Do against the parsed input, timed with a Stopwatch, and
 * logged as passed or failed by comparing strings with the expected result. All of this runs
 * inside the OnGUI call that reports the click, so results are logged in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class JeeQueryTest : MonoBehaviour
{
    [SerializeField]
    TextAsset m_InputJson;

    [SerializeField]
    private TextAsset m_TestCommandFile;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        // The button is drawn on every call; the asset checks come after it, so a click with
        // either asset unassigned does nothing.
        if (GUILayout.Button("RUN GOJEE TESTS", 
            GUILayout.Width(Screen.width * 0.5f), GUILayout.Height(Screen.height * 0.1f))
            && m_TestCommandFile != null
            && m_InputJson != null)
        {
            // The as cast gives null when the JSON root is not an object; only the command file
            // result is checked below.
            Dictionary<string, object> inputJsonDict = JsonReader.Deserialize(m_InputJson.text) as Dictionary<string, object>;
            Dictionary<string, object> cmdFileDict = JsonReader.Deserialize(m_TestCommandFile.text) as Dictionary<string, object>;
            if (cmdFileDict != null)
            {
                if (cmdFileDict.ContainsKey("tests"))
                {
                    var allTests = cmdFileDict["tests"] as IList;
                    if (allTests.Count > 0)
                    {
                        for (int i = 0; i < allTests.Count; ++i)
                        {
                            var test = allTests[i] as Dictionary<string, object>;
                            var expression = test["exp"] as string;
                            var expResult = test["result"] as string;
                            Debug.LogFormat("<color=white>TEST {0} - \"{1}\"</color>", i, expression);
                            Stopwatch innerSw = Stopwatch.StartNew();
                            innerSw.Start();
                            var testResult = JeeQuery.Do(expression, inputJsonDict);
                            innerSw.Stop();
                            // Ticks divided by Frequency give seconds, and the factor of 1000
                            // gives milliseconds: 2000 ticks at 10,000,000 per second is 0.2 ms.
                            float timeTaken = (float)innerSw.ElapsedTicks * 1000.0f / Stopwatch.Frequency;
                            
                            // This compares string contents, and two null strings count as a pass.
                            if (testResult == expResult)
                            {
                                Debug.LogFormat("<color=cyan>TEST {0} PASSED [{1}ms]. Result: {2}</color>", i, timeTaken, testResult);
                            }
                            else
                            {
                                Debug.LogFormat("<color=yellow>TEST {0} FAILED [{1}ms]. Expected: {2}, Got: {3}.</color>", i, timeTaken, expResult, testResult);
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("Failed to deserialize command file " + m_TestCommandFile.name);
            }
        }
        GUILayout.EndArea();
    }
}
