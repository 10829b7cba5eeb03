/*
 * Drives a canvas holding a labelled button and an input field through PlayerScreen, which finds a
 * control by its label or by the end of its path, acts on it and answers with the full path it
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Engine
{
    [Collection("Engine")]
    public class PlayerInputTests
    {
        [Fact]
        public void ClickAndTypeReachTheControlsAndTheScreenShowsThem()
        {
            EngineLoop.Reset();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var login = new GameObject("Login");
            login.transform.SetParent(canvas.transform);
            Button button = new GameObject("Ok").AddComponent<Button>();
            button.transform.SetParent(login.transform);
            Text label = new GameObject("Label").AddComponent<Text>();
            label.transform.SetParent(button.transform);
            label.text = "Log in";
            InputField field = new GameObject("Email").AddComponent<InputField>();
            field.transform.SetParent(login.transform);
            int clicks = 0;
            string submitted = null;
            button.onClick.AddListener(() => clicks++);
            field.onEndEdit.AddListener(s => submitted = s);
            EngineLoop.Frame(0.02f);

            // The label text and the partial path Login/Ok both reach the same button.
            Assert.Equal("clicked Canvas/Login/Ok", PlayerScreen.Click("Log in"));
            Assert.Equal("clicked Canvas/Login/Ok", PlayerScreen.Click("Login/Ok"));
            Assert.Equal(2, clicks);
            // Typing ends the edit, so onEndEdit receives the text.
            Assert.Equal("typed into Canvas/Login/Email", PlayerScreen.Type("Email", "ann@x.io"));
            Assert.Equal("ann@x.io", submitted);
            Assert.Contains("button \"Log in\"  @Canvas/Login/Ok", PlayerScreen.Print());

            // A button that is not interactable ignores the click, and a button under an inactive
            // parent cannot be found at all.
            button.interactable = false;
            PlayerScreen.Click("Log in");
            Assert.Equal(2, clicks);
            login.SetActive(false);
            Assert.StartsWith("nothing to click", PlayerScreen.Click("Login/Ok"));
        }
    }
}
