/*
 * Builds a Canvas holding Panel_Shop and its BtnClose button labelled "Close", attaches a
 * CloseButtonController to the button, and runs one engine frame. It then clicks through
 * PlayerScreen and counts the calls that reach the controller's OnClosePressed handler. It also
 * checks that assigning a new handler sends later clicks only to that handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI006
{
    [Collection("Engine")]
    public class ButtonTests
    {
        [Fact]
        public void APlayersClickOnAPanelsCloseButtonReachesThePanelsHandler()
        {
            EngineLoop.Reset();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var panel = new GameObject("Panel_Shop");
            panel.transform.SetParent(canvas.transform);
            var close = new GameObject("BtnClose");
            close.transform.SetParent(panel.transform);
            close.AddComponent<Button>();
            Text label = new GameObject("Label").AddComponent<Text>();
            label.text = "Close";
            label.transform.SetParent(close.transform);
            CloseButtonController controller = close.AddComponent<CloseButtonController>();
            int closed = 0;
            controller.OnClosePressed = () => closed++;
            EngineLoop.Frame(0.02f);

            Assert.Contains("button \"Close\"", PlayerScreen.Print());
            // The click finds the button by its label text and reports the button's full path from
            // Canvas down.
            Assert.Equal("clicked Canvas/Panel_Shop/BtnClose", PlayerScreen.Click("Close"));
            Assert.Equal(1, closed);

            // A panel that sets another handler gets the clicks from then on.
            int other = 0;
            controller.OnClosePressed = () => other++;
            // This click names the button by a path fragment, not by its label, and still reaches
            // the same button.
            PlayerScreen.Click("Panel_Shop/BtnClose");
            // The count stays at 1 because assigning OnClosePressed replaces the earlier handler
            // rather than adding to it.
            Assert.Equal(1, closed);
            Assert.Equal(1, other);
        }
    }
}
