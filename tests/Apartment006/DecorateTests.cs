using System.Globalization;
using System.Threading.Tasks;
using StubServer.Game;
using Xunit;

namespace Tests.Apartment006
{
    /// <summary>
    /// Decorating the apartment (G01) and fine-tuning a piece (G02): in his own loft the owner's drawer Edit opens
    /// State_EditApartment on the furniture picker; the owned sofa dragged out of the Seating drawer is held (the Valmetix
    /// height, turn and size card shows), made larger, put down with a click in the room and saved (the layout the
    /// server keeps holds it with its size); back in the editor on a new visit, the Placed drawer lists it. An item not
    /// owned is offered for sale (the item picker), bought there, then placed, picked up again, moved and saved (Save refuses the sofa put
    /// down overlapping it, and takes it set apart). Then painting a floor and a
    /// wall, switching rooms, moving a held piece by pointer and hanging a picture on the wall node, each saved in the layout.
    /// </summary>
    public class DecorateTests
    {
        const string Drawer = "@UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/CGAnchorBottom/RTShopItemDrawer/ShopItemDrawer/";

        /// <summary>From the front end into the player's loft, then the drawer's Edit: the editor's drawers.</summary>
        const string ToTheEditor = "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil TravelSceneInfo/btnEnter\nclick btnEnter\n" + PlayerRun.InRoom
            + "until cell_EditApartment/Button\nclick cell_EditApartment/Button\nuntil Category_seating/Btn\n";

        /// <summary>Sends the commands (ending with a screen print) and gives back the screen they end on.</summary>
        static async Task<string> Screen(PlayerRun player, string commands, int screens)
        {
            player.Send(commands + "screen\n");
            return PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", screens));
        }

        /// <summary>Whether the layout the server keeps for the player's loft holds the sofa.</summary>
        static bool HoldsTheSofa(GameWebModule module)
        {
            lock (module.Data.Lock)
            {
                return module.Data.Areas["3002"].Layout?.ToJsonString().Contains("sofa_basic_01") == true;
            }
        }

        [Fact]
        public async Task AnOwnedSofaIsPlacedMadeLargerAndSavedAndTheNextVisitsEditorListsItAsPlaced()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using (PlayerRun player = PlayerRun.Start(server))
            {
                player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
                string editor = await Screen(player, ToTheEditor, 1);
                Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing]", editor);
                Assert.Contains("text \"Seating\"  " + Drawer + "CategoryScroller/Scroller/Container/Category_seating/TxtLabel", editor);
                Assert.Contains("text \"Save\"", editor);

                // The Seating drawer: the owned sofa.
                string seating = await Screen(player, "click Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\n", 2);
                Assert.Contains(Drawer + "ItemScroller/Scroller/Container/Item_sofa_basic_01/ImgBackground", seating);

                // Dragged out of the drawer into the room (held: the drawer makes way) and put down with a click there: the height, turn and size card
                // shows for it; made larger, raised and turned.
                string down = await Screen(player, "drag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\nclick Panel_EditApartment(Clone)/HitArea\n"
                    + "until FurnitureAdjust/Card/Slider\ndrag FurnitureAdjust/Card/Slider#3 1.5\n"
                    + "drag FurnitureAdjust/Card/Slider#1 0.5\ndrag FurnitureAdjust/Card/Slider#2 90\nuntil \"90°\"\n", 3);
                Assert.Contains("slider 1.5 of 0.25..3  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/FurnitureAdjust/Card/Slider", down);
                Assert.Contains("text \"+0.50 m\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/FurnitureAdjust/Card/Label", down);
                Assert.Contains("text \"90°\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/FurnitureAdjust/Card/Label", down);

                // Saved: the editor ends, the server keeps the layout.
                string saved = await Screen(player, "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\nuntil no Panel_ScreenBlend(Clone) 30s\n", 4);
                Assert.Contains("text \"Your home is saved.\"", saved);
                // The editor's fade (a grab of the screen through the placement camera) has run out and left the room in view. (Its pop may be logged after the screen.)
                Assert.DoesNotContain("Canvas/Panel_ScreenBlend(Clone)", saved);
                // Its message tapped away: the room's drawer, which the editor hid, is back (its Edit cell).
                Assert.Contains("cell_EditApartment/Button", await Screen(player, "click Panel_Speech(Clone)/Overlay\nuntil cell_EditApartment/Button 10s\n", 5));
                for (int i = 0; i < 300 && !HoldsTheSofa(module); i++)
                {
                    await Task.Delay(100);
                }
                Assert.True(HoldsTheSofa(module));
                lock (module.Data.Lock)
                {
                    Assert.Contains("\"scale\":1.5", module.Data.Areas["3002"].Layout.ToJsonString());
                    // Raised by 0.5 m from the zone floor (its top at -1.55 m, where the new piece began, at its centre) and turned to 90 degrees.
                    Assert.Contains("\"pos\":[0.0,-1.05,5.0]", module.Data.Areas["3002"].Layout.ToJsonString());
                    Assert.Matches("\"rot\":\\[0\\.0,(90|89\\.9)[0-9.]*,0\\.0\\]", module.Data.Areas["3002"].Layout.ToJsonString());
                }
                // Left for the front end by the drawer's Exit and entered again: one loft scene (the first went on leaving), the sofa in it once,
                // where it was saved, and the editor's Save takes it (nothing overlaps).
                player.Send("click Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/cell_Exit/Button\nuntil ButtonHolder/Ok\nclick ButtonHolder/Ok\n"
                    + "until Panel_Frontend2(Clone)/ApartmentsCell 60s\n" + ToTheEditor + "tree\n");
                string tree = PlayerRun.LastScreen(await player.SeenAsync("scene 'DontDestroyOnLoad'"), "scene 'Main'");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(tree, "\nscene 'a_loft'"));
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(tree, "PlacementObject"));
                Assert.Matches("PlacementObject\\]  at \\(0\\.0, -1\\.[01], 5\\.0\\)", tree);
                string resaved = await Screen(player, "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\" 10s\n", 6);
                Assert.DoesNotContain("Some items overlap", resaved);
                Assert.Contains("game states: none (app state Live)", resaved);
                player.End("quit\n");
            }

            // A new visit: the editor's Placed drawer lists the sofa.
            using PlayerRun again = PlayerRun.Start(server);
            again.Send(PlayerRun.LogIn + PlayerRun.FrontEnd + "until Panel_Frontend2(Clone)/ApartmentsCell 90s\n");
            string placed = await Screen(again, ToTheEditor + "click Category_PlacedItems/Btn\nuntil Item_sofa_basic_01/ImgBackground\n", 1);
            Assert.Contains(Drawer + "ItemScroller/Scroller/Container/Item_sofa_basic_01/ImgBackground", placed);
            again.End("quit\n");
        }

        /// <summary>
        /// In a studio (G01): Stella in her own studio (its scene as the loft's) opens the editor from the drawer; the sofa she cannot pay
        /// for is refused in the item picker, whose Back returns to the editor; she puts her owned chair down about 3.3 m ahead and
        /// saves; left for the front end and entered again, the chair stands where it was saved.
        /// </summary>
        [Fact]
        public async Task StellaPutsHerChairDownInHerStudioAndSavesAndItStandsThereOnHerNextVisit()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn.Replace("player@", "shopc1@").Replace("password1", "password55") + PlayerRun.ToTheFrontEnd);
            string editor = await Screen(player, ToTheEditor + "click Category_seating/Btn\nuntil Item_chair_wood_01/ImgBackground\n", 1);
            Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing]", editor);
            // The sofa (400) is more than she has: its purchase refused ("Not enough funds", No), Back leaves the picker to the editor, her coins as they were.
            long coins = module.Data.Accounts[1055].Coins;
            string refused = await Screen(player, "click Item_getmore\nuntil Item_sofa_basic_01/ImgBackground\nclick Item_sofa_basic_01\nuntil sofa_basic_01/Btn\nclick sofa_basic_01/Btn\n"
                + "until PurchaseButton/Button\nclick PurchaseButton/Button\nuntil Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\nclick Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\n"
                + "until \"Not enough funds\"\nclick PopupBottomView_LeftRightButtons(Clone)/BtnLeft\nuntil no Panel_Popup(Clone)\nclick Panel_ItemPicker(Clone)/BtnBack\nuntil no Panel_ItemPicker(Clone) 10s\n", 2);
            Assert.DoesNotContain("You don't own this item yet", refused);
            Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing]\n", refused);
            Assert.Equal(coins, module.Data.Accounts[1055].Coins);
            string saved = await Screen(player, "drag Item_chair_wood_01 900\nuntil no Category_seating/Btn\ndrag Panel_EditApartment(Clone)/HitArea 100\n"
                + "click Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\nclick EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 3);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && module.Data.Areas["3020"].Layout == null; i++)
            {
                await Task.Delay(100);
            }
            lock (module.Data.Lock)
            {
                Assert.Matches("\"itemID\":\"chair_wood_01\"[^}]*\"pos\":\\[0\\.0,-1\\.55,3\\.29", module.Data.Areas["3020"].Layout.ToJsonString());
                Assert.DoesNotContain("sofa_basic_01", module.Data.Areas["3020"].Layout.ToJsonString());
            }
            player.Send("click Panel_Speech(Clone)/Overlay\nuntil cell_EditApartment/Button 10s\nclick Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/cell_Exit/Button\n"
                + "until ButtonHolder/Ok\nclick ButtonHolder/Ok\nuntil Panel_Frontend2(Clone)/ApartmentsCell 60s\n" + ToTheEditor + "tree\n");
            string tree = PlayerRun.LastScreen(await player.SeenAsync("scene 'DontDestroyOnLoad'"), "scene 'Main'");
            Assert.Matches("\nscene 'a_studio'\n[^\n]*\n    Room0Zone[^\n]*\n      Container\n[^\n]*PlacementObject[^\n]*at \\(0\\.0, -1\\.[56], 3\\.3\\)", tree);
            player.End("quit\n");
        }

        [Fact]
        public async Task AnItemNotOwnedIsBoughtInTheItemPickerThenPlacedAndSaved()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            // The drawer's search (its button, then the field it slides out) finds the chair not owned among the shop's items.
            string searched = await Screen(player, ToTheEditor + "click SearchSlider/BtnSearch\nuntil SearchSlider/SearchInputField\ntype SearchInputField chair\n"
                + "until Item_chair_wood_01/ImgBackground\n", 1);
            Assert.Contains(Drawer + "ItemScroller/Scroller/Container/Item_chair_wood_01/ImgBackground", searched);
            string offered = await Screen(player, "click Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\nuntil Item_getmore\nclick Item_getmore\n"
                + "until Item_chair_wood_01/ImgBackground\nclick Item_chair_wood_01\nuntil chair_wood_01/Purchase/GARRAREXCost/TxtValue\n"
                + "click chair_wood_01/Btn\nuntil PurchaseButton/Button\n", 2);
            Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing] > State_ItemPicker [State_ItemPickerItems]", offered);
            // The picker shows the chair with its price; the chair pressed, its window offers to buy it.
            Assert.Contains("text \"200\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/chair_wood_01/Purchase/GARRAREXCost/TxtValue", offered);
            Assert.Contains("button \"Buy 200\"  @UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/ItemWindow/PurchaseButton/Button", offered);
            long coins = module.Data.Accounts[1001].Coins;

            // Bought: the balance falls by its price, the chair is owned and the Buy is gone.
            string bought = await Screen(player, "click PurchaseButton/Button\nuntil Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\n"
                + "click Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\nuntil Purchased!\n", 3);
            Assert.DoesNotContain("PurchaseButton/Button", bought);
            lock (module.Data.Lock)
            {
                Assert.Equal(coins - 200, module.Data.Accounts[1001].Coins);
                Assert.Contains("chair_wood_01", module.Data.Accounts[1001].Items);
            }

            // Back in the editor the top bar shows the fallen balance; the owned chair is dragged into the room, put down and saved.
            string balance = "text \\\"" + (coins - 200).ToString("#,0", CultureInfo.InvariantCulture) + "\\\"  @UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins";
            string back = await Screen(player, "click Panel_ItemPicker(Clone)/BtnBack\nuntil no Panel_ItemPicker(Clone)\nuntil Item_chair_wood_01/ImgBackground\n"
                + "until \"" + balance + "\"\n", 4);
            Assert.Contains(balance.Replace("\\", ""), back);
            // The picker's release of the HUD leaves the editor without the room's drawer.
            Assert.DoesNotContain("Panel_LiveDrawer(Clone)", back);
            string down = await Screen(player, "drag Item_chair_wood_01 900\nuntil no Category_seating/Btn\ndrag Panel_EditApartment(Clone)/HitArea 100\n"
                + "click Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n", 5);
            Assert.Contains("text \"Wooden chair\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/FurnitureAdjust/Card/Label", down);
            // Clicked where it stands, the placed chair is picked up again by its placeholder's collider (the card makes way), moved further and put down.
            string held = await Screen(player, "click Panel_EditApartment(Clone)/HitArea\nuntil no FurnitureAdjust/Card/Slider 10s\n", 6);
            Assert.DoesNotContain("FurnitureAdjust/Card/Slider", held);
            // The owned sofa put down 0.6 m before it (their boxes intersect): Save refuses.
            string overlap = await Screen(player, "drag Panel_EditApartment(Clone)/HitArea 250\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n"
                + "click Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\ndrag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\n"
                + "drag Panel_EditApartment(Clone)/HitArea 211\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n"
                + "click EditApartmentSideButton_save/Button\nuntil \"Some items overlap\" 10s\n", 7);
            Assert.Contains("text \"Some items overlap or are out of place. Move them before you finish.\"", overlap);
            // Picked up and put down with the pointer on the chair's side (its ray meets the chair before the floor; the boxes 0.5 m apart): Save refuses too.
            string side = await Screen(player, "click Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil no Panel_Popup(Clone)\n"
                + "click Panel_EditApartment(Clone)/HitArea\nuntil no FurnitureAdjust/Card/Slider 10s\ndrag Panel_EditApartment(Clone)/HitArea 235\n"
                + "click Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n"
                + "click EditApartmentSideButton_save/Button\nuntil \"Some items overlap\" 10s\n", 8);
            Assert.Contains("text \"Some items overlap or are out of place. Move them before you finish.\"", side);
            // The sofa picked up and set apart (about 3.3 m ahead): both are saved.
            string saved = await Screen(player, "click Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil no Panel_Popup(Clone)\n"
                + "click Panel_EditApartment(Clone)/HitArea\nuntil no FurnitureAdjust/Card/Slider 10s\ndrag Panel_EditApartment(Clone)/HitArea 100\n"
                + "click Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n"
                + "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 9);
            Assert.Contains("text \"Your home is saved.\"", saved);
            // Its message tapped away, the room's drawer is back.
            Assert.Contains("cell_EditApartment/Button", await Screen(player, "click Panel_Speech(Clone)/Overlay\nuntil cell_EditApartment/Button 10s\n", 10));
            for (int i = 0; i < 300 && !LayoutHolds(module, "chair_wood_01"); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(LayoutHolds(module, "chair_wood_01"));
            lock (module.Data.Lock)
            {
                // Saved where it was moved, about 5 m ahead; the sofa about 3.3 m ahead.
                Assert.Matches("\"pos\":\\[0\\.0,-1\\.55,(4\\.99|5\\.0)[0-9]*\\]", module.Data.Areas["3002"].Layout.ToJsonString());
                Assert.Matches("\"itemID\":\"sofa_basic_01\"[^}]*\"pos\":\\[[^,]+,[^,]+,3\\.29", module.Data.Areas["3002"].Layout.ToJsonString());
            }
            player.End("quit\n");
        }

        /// <summary>Whether the layout the server keeps for the player's loft holds the text.</summary>
        static bool LayoutHolds(GameWebModule module, string text)
        {
            lock (module.Data.Lock)
            {
                return module.Data.Areas["3002"].Layout?.ToJsonString().Contains(text) == true;
            }
        }

        /// <summary>
        /// Painting (G01): the editor's Paint, the owned floor paint dragged out of the Floors drawer low onto the room (the
        /// pointer's ray hits the floor) and the owned wall paint high onto it (the wall): each surface hit is painted and
        /// selected (the drawer makes way for the paint's scale until the selection lapses); Save keeps both in the layout.
        /// </summary>
        [Fact]
        public async Task AFloorAndAWallArePaintedWithOwnedPaintsDraggedOntoThemAndSaved()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string paint = await Screen(player, ToTheEditor + "click EditApartmentSideButton_paint/Button\nuntil Panel_Speech(Clone)/Overlay\n"
                + "click Panel_Speech(Clone)/Overlay\nuntil Category_floors/Btn\nclick Category_floors/Btn\nuntil Item_floor_wood_01/ImgBackground\n", 1);
            Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing > EditApartmentSubState_Paint]", paint);
            Assert.Contains("text \"Floors\"  " + Drawer + "CategoryScroller/Scroller/Container/Category_floors/TxtLabel", paint);

            string floor = await Screen(player, "drag Item_floor_wood_01 100\nuntil Panel_EditApartment(Clone)/PaintScaleRect/PaintScaleSlider\n", 2);
            Assert.DoesNotContain("Category_floors/Btn", floor);
            // The paint's scale (1 at first) shows on the 0–100 slider; set to 50 it scales the floor's paint to 1.65.
            Assert.Contains("text \"12\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/PaintScaleRect/PaintScaleText", floor);
            await Screen(player, "drag Panel_EditApartment(Clone)/PaintScaleRect/PaintScaleSlider 50\nuntil \"text \\\"50\\\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/PaintScaleRect\"\n", 3);
            string wall = await Screen(player, "until Category_walls/Btn 60s\nclick Category_walls/Btn\nuntil Item_wall_brick_01/ImgBackground\n"
                + "drag Item_wall_brick_01 700\nuntil Panel_EditApartment(Clone)/PaintScaleRect/PaintScaleSlider\n", 4);
            Assert.DoesNotContain("Category_walls/Btn", wall);

            string saved = await Screen(player, "until EditApartmentSideButton_save/Button 60s\nclick EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 5);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && !LayoutHolds(module, "painted_surfaces"); i++)
            {
                await Task.Delay(100);
            }
            lock (module.Data.Lock)
            {
                string layout = module.Data.Areas["3002"].Layout.ToJsonString();
                Assert.Matches("\"Floor0\":\\{\"itemID\":\"floor_wood_01\"[^}]*\"scale\":1\\.6[45]", layout);
                Assert.Matches("\"Wall0\":\\{\"itemID\":\"wall_brick_01\"", layout);
            }
            player.End("quit\n");
        }

        /// <summary>
        /// Switching rooms (G01): a loft whose header gives it two rooms shows Next room in the editor; pressed, the editor
        /// shows the second room, where the owned sofa dragged out and put down goes into that room's zone, and Save keeps it there.
        /// </summary>
        [Fact]
        public async Task InALoftOfTwoRoomsNextRoomShowsTheSecondWhereASofaPutDownIsSavedInItsZone()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                module.Data.Areas["3002"].Header["h"]["active_rooms"] = new System.Text.Json.Nodes.JsonArray(0, 1);
            }
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string editor = await Screen(player, ToTheEditor, 1);
            Assert.Contains("button \"Button\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/CGAnchorRight/SideButtonsSlider/SideButtonsContainer/EditApartmentSideButton_next_room/Button", editor);

            string next = await Screen(player, "click EditApartmentSideButton_next_room/Button\nwait 1s\n", 2);
            Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing]", next);
            await Screen(player, "until Category_seating/Btn\nclick Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\n"
                + "drag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n", 3);
            string saved = await Screen(player, "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 4);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && !HoldsTheSofa(module); i++)
            {
                await Task.Delay(100);
            }
            lock (module.Data.Lock)
            {
                string layout = module.Data.Areas["3002"].Layout.ToJsonString();
                Assert.Contains("\"Room_1\":{", layout);
                Assert.Contains("\"itemID\":\"sofa_basic_01\"", layout);
                Assert.Contains("\"placement_zone\":\"Room1Zone\"", layout);
                Assert.DoesNotContain("\"placement_zone\":\"Room0Zone\"", layout);
            }
            player.End("quit\n");
        }

        /// <summary>
        /// Moving by pointer (G01): the sofa held out of the drawer follows a drag across the room to where the pointer's ray
        /// meets the zone's floor (low, about 3.3 m ahead of the camera), is put down there with a click and saved at that place.
        /// </summary>
        [Fact]
        public async Task AHeldSofaDraggedAcrossTheRoomIsPutDownWhereThePointerMeetsTheFloor()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            await Screen(player, ToTheEditor + "click Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\ndrag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\n"
                + "drag Panel_EditApartment(Clone)/HitArea 100\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n", 1);
            string saved = await Screen(player, "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 2);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && !HoldsTheSofa(module); i++)
            {
                await Task.Delay(100);
            }
            lock (module.Data.Lock)
            {
                string layout = module.Data.Areas["3002"].Layout.ToJsonString();
                Assert.True(System.Text.RegularExpressions.Regex.IsMatch(layout, "\"pos\":\\[-?0[0-9.eE-]*,-?[0-9.eE-]+,3\\.29[0-9]*\\]"), layout);
            }
            player.End("quit\n");
        }

        /// <summary>
        /// Picking a placed piece up by pointer (G01): the sofa put down where the pointer met the floor is clicked again there
        /// (the pointer's ray meets the piece's collider first): it is held again (the drawer makes way), follows a drag further
        /// into the room, is put down there with a click and saved at the new place.
        /// </summary>
        [Fact]
        public async Task APlacedSofaClickedIsPickedUpMovedFurtherAndSavedThere()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string down = await Screen(player, ToTheEditor + "click Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\ndrag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\n"
                + "drag Panel_EditApartment(Clone)/HitArea 100\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n", 1);
            Assert.Contains("FurnitureAdjust/Card/Slider", down);

            // Picked up again: held, the card makes way while it moves.
            string held = await Screen(player, "click Panel_EditApartment(Clone)/HitArea\nuntil no FurnitureAdjust/Card/Slider\n", 2);
            Assert.DoesNotContain("FurnitureAdjust/Card/Slider", held);

            string saved = await Screen(player, "drag Panel_EditApartment(Clone)/HitArea 250\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n"
                + "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 3);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && !HoldsTheSofa(module); i++)
            {
                await Task.Delay(100);
            }
            lock (module.Data.Lock)
            {
                string layout = module.Data.Areas["3002"].Layout.ToJsonString();
                // One sofa, on the zone floor about 5 m ahead (no longer at 3.29 m, where it was put down first).
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(layout, "sofa_basic_01"));
                Assert.Matches("\"pos\":\\[0\\.0,-1\\.55,(4\\.99|5\\.0)[0-9]*\\]", layout);
            }
            player.End("quit\n");
        }

        /// <summary>
        /// Deleting (G01): a press held on a placed piece picks it up into the delete mode (Delete, Clear room, Clear home);
        /// Delete takes it out of the room and Save keeps the loft without it.
        /// </summary>
        [Fact]
        public async Task APlacedSofaHeldLongIsDeletedAndSavedWithoutIt()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string delete = await Screen(player, ToTheEditor + "click Category_seating/Btn\nuntil Item_sofa_basic_01/ImgBackground\ndrag Item_sofa_basic_01 900\nuntil no Category_seating/Btn\n"
                + "drag Panel_EditApartment(Clone)/HitArea 100\nclick Panel_EditApartment(Clone)/HitArea\nuntil FurnitureAdjust/Card/Slider\n"
                + "hold Panel_EditApartment(Clone)/HitArea 3s\nuntil EditApartmentSideButton_delete_item/Button\n", 1);
            Assert.Contains("text \"Delete\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/CGAnchorRight/SideButtonsSlider/SideButtonsContainer/EditApartmentSideButton_delete_item/TxtLabel", delete);
            Assert.Contains("text \"Clear room\"  ", delete);
            Assert.Contains("text \"Clear home\"  ", delete);

            string saved = await Screen(player, "click EditApartmentSideButton_delete_item/Button\nuntil no EditApartmentSideButton_delete_item/Button\n"
                + "click EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 2);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && module.Data.Areas["3002"].Layout == null; i++)
            {
                await Task.Delay(100);
            }
            lock (module.Data.Lock)
            {
                Assert.NotNull(module.Data.Areas["3002"].Layout);
            }
            Assert.False(HoldsTheSofa(module));
            player.End("quit\n");
        }

        /// <summary>
        /// Hanging a wall item (G01): the editor's Wall hangings drawer opens the wall-hanging mode on the room's wall node
        /// ("1 / 1") with the owned framed picture; dragged out, it is hung on the node and Save keeps it in the layout.
        /// </summary>
        [Fact]
        public async Task AnOwnedPictureIsHungOnTheWallNodeAndSaved()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string hanging = await Screen(player, ToTheEditor + "click Category_wallhanging/Btn\nuntil Item_picture_frame_01/ImgBackground\n", 1);
            Assert.Contains("game states: State_EditApartment [EditApartmentSubState_Placing > EditApartmentSubState_WallHanging]", hanging);
            Assert.Contains("text \"1 / 1\"  @UGUI(Clone)/Canvas/Panel_EditApartment(Clone)/WHParent/TxtWallHangingLabel", hanging);

            string saved = await Screen(player, "drag Item_picture_frame_01 700\nwait 1s\nclick EditApartmentSideButton_save/Button\nuntil \"game states: none (app state Live)\"\n", 2);
            Assert.Contains("text \"Your home is saved.\"", saved);
            for (int i = 0; i < 300 && !LayoutHolds(module, "picture_frame_01"); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(LayoutHolds(module, "\"itemID\":\"picture_frame_01\""));
            player.End("quit\n");
        }

        /// <summary>A floor paint dragged onto the wall does not go on: the wall is not selected for it (the drawer stays, no paint scale).</summary>
        [Fact]
        public async Task AFloorPaintDraggedOntoTheWallIsNotPutOn()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd);
            string wall = await Screen(player, ToTheEditor + "click EditApartmentSideButton_paint/Button\nuntil Panel_Speech(Clone)/Overlay\n"
                + "click Panel_Speech(Clone)/Overlay\nuntil Category_floors/Btn\nclick Category_floors/Btn\nuntil Item_floor_wood_01/ImgBackground\n"
                + "drag Item_floor_wood_01 700\nwait 1s\n", 1);
            Assert.Contains("Category_floors/Btn", wall);
            Assert.DoesNotContain("PaintScaleSlider", wall);
            player.End("quit\n");
        }
    }
}
