/*
 * Exercises the level editor end to end: each test starts a real game with the editor switched on
 * and moves to the hub. It then sends mouse and key events straight to the GuiManager, with no
 * frames run between them unless a test asks. Number keys pick what the editor shows: D1 to D4 and
 * D9 open panels and windows, and D0 leaves none shown. Clicks at computed row positions choose
 * tools, representations and property inputs, while middle and right clicks select and remove
 * entities. Results are read back from the entity manager, the dialog text or the files the editor
 * writes, which Saving restores afterwards.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ProjAlpha;
using Xunit;

namespace ProjAlpha.Tests
{
    /// <summary>
    /// Turns the level editor on as Globals.cs does. Game1.Initialize builds Globals afresh; a
    /// component initialises after that and before LoadContent, where Game1 reads the flag.
    /// </summary>
    internal class LevelEditorSwitch : GameComponent
    {
        public LevelEditorSwitch(Game game) : base(game)
        {
        }

        public override void Initialize()
        {
            Singletons.Instance.Globals.IsLevelEditorOn = true;
            base.Initialize();
        }
    }

    /// <summary>
    /// Drives the editor as the designer does, through the GuiManager's mouse and keyboard
    /// handlers at screen positions: the panels sit at the screen's right edge, the tools and
    /// representation panels have a row every 32 px, the property windows a row every 36 px.
    /// </summary>
    public class LevelEditorTests
    {
        /// <summary>
        /// Left edge X of the panels; list rows are clicked at PanelX + 12 and property inputs at
        /// PanelX + 120.
        /// </summary>
        const int PanelX = 880;

        static GameDriver StartEditor()
        {
            // The true flag adds LevelEditorSwitch before the driver's first frame runs, so the
            // editor is on by the time Game1 loads content.
            GameDriver d = new GameDriver(null, true);
            StoryTests.StartInHub(d);
            return d;
        }

        static MouseState Mouse(int x, int y, ButtonState left)
        {
            // Only the left button varies; the scroll wheel stays at zero and the right, middle
            // and both extra buttons stay released.
            return new MouseState(x, y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }

        static void Click(GameDriver d, int x, int y)
        {
            // Down then up at one position makes a full click; both calls reach the GuiManager at
            // once, with no frame in between.
            d.Game.GetGuiManager().OnLeftMouseDown(Mouse(x, y, ButtonState.Pressed));
            d.Game.GetGuiManager().OnLeftMouseUp(Mouse(x, y, ButtonState.Released));
        }

        static void Key(GameDriver d, Keys k)
        {
            // Special keys are what switch panels and windows; typed text goes through OnKeyDown
            // instead, as in Type.
            d.Game.GetGuiManager().OnSpecialKeyDown(k);
        }

        static Entity At(GameDriver d, int x, int y)
        {
            // Integer division snaps to the centre of the 60 px cell: (330, 210) gives 5 * 60 + 30
            // and 3 * 60 + 30, itself again, and (1120, 560) gives (1110, 570).
            return d.Game.GetEntityManager().getEntityAtPosition(new Vector2(x / 60 * 60 + 30, y / 60 * 60 + 30));
        }

        /// <summary>
        /// D2 shows the tools: the factories, then delete and copy, from Y 64.
        /// </summary>
        static void ChooseTool(GameDriver d, string tool)
        {
            List<string> tools = d.Game.GetEntityLibrary().GetListOfPossibleEntities();
            // Appended after the factories so the list indices match the panel's order, with
            // delete and copy as its last rows.
            tools.Add("delete");
            tools.Add("copy");
            Key(d, Keys.D2);
            // Index 0 gives (0 + 2) * 32 + 8 = 72, 8 px into the first tool row at Y 64.
            Click(d, PanelX + 12, (tools.IndexOf(tool) + 2) * 32 + 8);
        }

        /// <summary>
        /// D3 shows the representation pages: under the arrow buttons, the names from Y 96.
        /// </summary>
        static int RepresentationRowY(GameDriver d, string rep)
        {
            // Index 0 gives 3 * 32 + 8 = 104, inside the first name row at Y 96; the click only
            // hits that name while the page holding it is shown.
            return (d.Game.GetEntityLibrary().GetListOfPossibleRepresentations().IndexOf(rep) + 3) * 32 + 8;
        }

        static void ChooseRepresentation(GameDriver d, string rep)
        {
            Key(d, Keys.D3);
            Click(d, PanelX + 12, RepresentationRowY(d, rep));
        }

        static void Use(GameDriver d, string tool, int x, int y)
        {
            ChooseTool(d, tool);
            // D0 hides the panel so the click that follows reaches the map rather than the panel,
            // placing with the chosen tool or applying delete or copy to that cell.
            Key(d, Keys.D0);
            Click(d, x, y);
        }

        static void Place(GameDriver d, string tool, string rep, int x, int y)
        {
            ChooseRepresentation(d, rep);
            Use(d, tool, x, y);
        }

        static void RightClick(GameDriver d, int x, int y)
        {
            // Only the right button is set; the tests use this press to remove the entity in that
            // cell.
            d.Game.GetGuiManager().OnRightMouseDown(new MouseState(x, y, 0, ButtonState.Released, ButtonState.Released,
                ButtonState.Pressed, ButtonState.Released, ButtonState.Released));
        }

        static void Select(GameDriver d, int x, int y)
        {
            // A middle press selects the entity in the cell; the D1 and D4 windows then edit it
            // and the copy tool copies it.
            d.Game.GetGuiManager().OnMiddleMouseDown(new MouseState(x, y, 0, ButtonState.Released, ButtonState.Pressed,
                ButtonState.Released, ButtonState.Released, ButtonState.Released));
        }

        static int RowY(int row)
        {
            // Row 0 is at Y 22 and row 11 at 12 + 396 + 10 = 418, 10 px into each 36 px row below
            // a 12 px top.
            return 12 + 36 * row + 10;
        }

        /// <summary>
        /// Clicks a row's input, clears it with Ctrl+Backspace (the cursor starts at the end) and
        /// types the text.
        /// </summary>
        static void Type(GameDriver d, int row, string text)
        {
            GuiManager gm = d.Game.GetGuiManager();
            Click(d, PanelX + 120, RowY(row));
            // A state with LeftControl down makes this the Ctrl+Backspace that empties the input,
            // so an empty text just clears the row.
            gm.OnKeyDown(Keys.Back, new KeyboardState(Keys.LeftControl));
            foreach (char c in text)
            {
                // Digits map onto D0 to D9, a dot onto OemPeriod, and letters onto their
                // upper-case code, which equals the Keys value for that letter: 'y' becomes 'Y',
                // which is Keys.Y.
                Keys k = char.IsDigit(c) ? Keys.D0 + (c - '0') : c == '.' ? Keys.OemPeriod : (Keys)char.ToUpper(c);
                gm.OnKeyDown(k, new KeyboardState(k));
            }
        }

        /// <summary>
        /// Runs the test, then puts back the file it saved in the output folder as it was before,
        /// or deletes it, where later runs would find it.
        /// </summary>
        static void Saving(string file, System.Action test)
        {
            // Null marks a file that did not exist, so the finally deletes what the test created
            // rather than writing text back.
            string before = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                test();
            }
            finally
            {
                if (before == null)
                {
                    File.Delete(file);
                }
                else
                {
                    File.WriteAllText(file, before);
                }
            }
        }

        /// <summary>
        /// A relative path, resolved against the working folder the tests run in.
        /// </summary>
        static readonly string RepresentationFile = Path.Combine("Content", "representations.rep");

        /// <summary>
        /// Places a block drawn as playerBlock, selects it, and saves its representation with a
        /// box 40 wide (row 4) by the window's Save (row 11).
        /// </summary>
        static Entity PlaceAndSaveABox40Wide(GameDriver d, int x, int y)
        {
            Place(d, "normal_block", "playerBlock", x, y);
            Entity block = At(d, x, y);
            Select(d, x, y);
            Key(d, Keys.D4);
            // Type empties row 4 first, so the width becomes exactly 40 rather than being appended
            // to the old value.
            Type(d, 4, "40");
            Click(d, PanelX + 120, RowY(11));
            return block;
        }

        [Fact]
        public void PanelKeysSwitchPanelsAndTheRepresentationPagesTurn()
        {
            using (GameDriver d = StartEditor())
            {
                // The tool and wall are chosen from the page first shown, before any paging, so a
                // later row click that misses keeps wall.
                ChooseTool(d, "normal_block");
                ChooseRepresentation(d, "wall");
                // The previous-page button wraps to the last page, which is empty.
                Click(d, PanelX + 20, 70);
                // On the empty page this row holds no name, so wall stays chosen, as the next
                // assertion shows.
                Click(d, PanelX + 12, RepresentationRowY(d, "playerBlock"));
                Key(d, Keys.D0);
                Click(d, 330, 210);
                Assert.Equal("wall", At(d, 330, 210).getRepresentation().GetName());

                Key(d, Keys.D3);
                // The next-page button at PanelX + 90 wraps from that last page back to the first,
                // where this row is playerBlock.
                Click(d, PanelX + 90, 70);
                Click(d, PanelX + 12, RepresentationRowY(d, "playerBlock"));
                Key(d, Keys.D0);
                Click(d, 390, 210);
                Assert.Equal("playerBlock", At(d, 390, 210).getRepresentation().GetName());

                // Each of D1 to D4 shows a panel over (1120, 560), so the click is taken by it and
                // no block appears in cell (1110, 570); only after D0 does the same click place
                // one.
                foreach (Keys k in new Keys[] { Keys.D1, Keys.D2, Keys.D3, Keys.D4 })
                {
                    Key(d, k);
                    Click(d, 1120, 560);
                    Assert.Null(At(d, 1120, 560));
                }
                Key(d, Keys.D0);
                Click(d, 1120, 560);
                Assert.NotNull(At(d, 1120, 560));
            }
        }

        [Fact]
        public void ToolsPlaceRemoveDeleteAndCopy()
        {
            using (GameDriver d = StartEditor())
            {
                Place(d, "teleporter_block", "wall", 330, 210);
                Assert.IsType<LevelChangerEntity>(At(d, 330, 210));
                RightClick(d, 330, 210);
                Assert.Null(At(d, 330, 210));

                // With the teleporter tool still chosen and no panel shown, a plain click places a
                // new one in the emptied cell.
                Click(d, 330, 210);
                Entity source = At(d, 330, 210);
                Select(d, 330, 210);
                // The copy at (450, 210) is a new entity of the same type, not the selected one
                // moved.
                Use(d, "copy", 450, 210);
                Assert.IsType<LevelChangerEntity>(At(d, 450, 210));
                Assert.NotSame(source, At(d, 450, 210));

                // The delete tool empties the source's cell.
                Use(d, "delete", 330, 210);
                Assert.Null(At(d, 330, 210));
            }
        }

        [Fact]
        public void ACopiedTeleporterKeepsItsLockAndRemovingTheCopyLeavesTheOtherNames()
        {
            using (GameDriver d = StartEditor())
            {
                Entity door = StoryTests.Get(d, "labDoor");
                Select(d, 570, 150);
                Use(d, "copy", 450, 210);
                StoryTests.Put(d, 7, 3);
                // The lock message shows the copy kept the door's requirement of one more Training
                // Center level.
                Assert.Equal("You still need to beat 1 levels from the Training Center to access this teleporter.", StoryTests.DialogText(d));

                StoryTests.Put(d, 10, 10);
                RightClick(d, 450, 210);
                // After the copy is removed, the name still finds the same door object, so
                // removing the copy left the original's name in place.
                Assert.Same(door, StoryTests.Get(d, "labDoor"));
            }
        }

        [Fact]
        public void APlacedTurretsBeamStartsAtTheTurret()
        {
            using (GameDriver d = StartEditor())
            {
                Place(d, "follow_turret", "turret", 330, 210);
                StoryTests.Put(d, 6, 3);
                // RunUntil is the only check: the player must stop being active within 60 frames,
                // or the test fails.
                d.RunUntil(() => !StoryTests.Player(d).isActive(), 60);
            }
        }

        [Fact]
        public void APathEntityPlacedFromTheEditorStandsWithoutAPathFile()
        {
            using (GameDriver d = StartEditor())
            {
                Place(d, "path_entity", "wall", 330, 210);
                // Placing must not need a path file, and the library must still report the entity
                // as a path_entity.
                Assert.Equal("path_entity", d.Game.GetEntityLibrary().GetEntityType(At(d, 330, 210)));
            }
        }

        [Fact]
        public void ASelectedEntitysSavedFieldsChangeItAtOnce()
        {
            using (GameDriver d = StartEditor())
            {
                Place(d, "teleporter_block", "wall", 330, 210);
                LevelChangerEntity teleporter = At(d, 330, 210) as LevelChangerEntity;
                Select(d, 330, 210);
                Key(d, Keys.D1);
                // Row 5 is the destination field and row 10 is this window's Save.
                Type(d, 5, "lab");
                Click(d, PanelX + 120, RowY(10));
                Assert.Equal("lab", teleporter.GetLevelDestination());

                // A row that throws on bad text shows why, and the game goes on.
                Type(d, 7, "x");
                Click(d, PanelX + 120, RowY(10));
                // The error reaches the dialog text; the two frames after it check that the game
                // keeps running with it shown.
                Assert.Contains("format", StoryTests.DialogText(d));
                d.Frames(2);
            }
        }

        [Fact]
        public void TypingGoesInAtTheCursorKeyNamesStayOutAndDigitsStayInTheField()
        {
            using (GameDriver d = StartEditor())
            {
                Place(d, "normal_block", "wall", 330, 210);
                Entity block = At(d, 330, 210);
                string name = block.name;
                Select(d, 330, 210);
                Key(d, Keys.D1);
                Click(d, PanelX + 120, RowY(0));
                // Home moves the cursor to the start, so D2 inserts a 2 before the old name.
                d.Game.GetGuiManager().OnKeyDown(Keys.Home, new KeyboardState());
                d.Game.GetGuiManager().OnKeyDown(Keys.D2, new KeyboardState(Keys.D2));
                // None of these keys may add text to the field.
                foreach (Keys k in new Keys[] { Keys.Tab, Keys.Up, Keys.LeftAlt, Keys.Escape, Keys.F1 })
                {
                    d.Game.GetGuiManager().OnKeyDown(k, new KeyboardState(k));
                }
                // The expected name has only the one 2 typed above, so this panel key sent
                // afterwards must not add another before the save at row 5.
                Key(d, Keys.D2);
                Click(d, PanelX + 120, RowY(5));
                Assert.Equal("2" + name, block.name);
            }
        }

        [Fact]
        public void ARepresentationsSavedFieldsAreRewrittenAndApplied()
        {
            Saving(RepresentationFile, () =>
            {
                using (GameDriver d = StartEditor())
                {
                    Entity block = PlaceAndSaveABox40Wide(d, 330, 210);
                    // The saved width applies to the block already placed, and is also written to
                    // the file.
                    Assert.Equal(40, block.getCollisionBox().Width);
                    Assert.Contains("<width>40</width>", File.ReadAllText(RepresentationFile));

                    // Row 1, the collision offset Y, gets text that is not a number, and Save
                    // refuses it with its own message.
                    Type(d, 1, "y");
                    Click(d, PanelX + 120, RowY(11));
                    Assert.Equal("Invalid collision offset Y.", StoryTests.DialogText(d));
                    // With row 1 valid again, a bad row 2 gives the rectangle message instead.
                    Type(d, 1, "0");
                    Type(d, 2, "x");
                    Click(d, PanelX + 120, RowY(11));
                    Assert.Equal("Invalid collision rectangle.", StoryTests.DialogText(d));
                }
            });
        }

        [Fact]
        public void LevelFieldsSaveAndANewStartLoadsEveryEntity()
        {
            string file = Path.Combine("Content", "levels", "editorsaved.lvl");
            Saving(file, () =>
            {
                using (GameDriver d = StartEditor())
                {
                    Place(d, "hover_block", "wall", 330, 210);
                    Place(d, "conveyor_block", "wall", 390, 210);
                    Select(d, 390, 210);
                    Key(d, Keys.D1);
                    // Row 6 of the conveyor's window takes the speed and row 7 is its Save; the
                    // empty block's window has the dialog file at row 2 and Save at row 5.
                    Type(d, 6, "1.5");
                    Click(d, PanelX + 120, RowY(7));
                    Place(d, "empty_block", "wall", 450, 210);
                    Select(d, 450, 210);
                    Key(d, Keys.D1);
                    Type(d, 2, "sign.png");
                    Click(d, PanelX + 120, RowY(5));

                    // D9 opens the level window: row 0 names the level, row 8 holds the world
                    // number, and row 11 saves.
                    Key(d, Keys.D9);
                    Type(d, 0, "editorsaved");
                    Type(d, 8, "3");
                    Click(d, PanelX + 120, RowY(11));
                    Assert.Equal("Level Saved: editorsaved", StoryTests.DialogText(d));
                }
                // A second game, without the editor and with a save folder of its own, reads the
                // written level and places its entities.
                using (GameDriver d = new GameDriver())
                {
                    StartTests.BootToMenu(d);
                    Level level = d.Game.getLevelData("editorsaved");
                    level.setLevel(d.Game.GetEntityManager(), d.Game.GetRepresentationManager(), d.Game.getProgress(), false);
                    Assert.Equal(3, level.GetWorldNum());
                    Assert.IsType<HoverBlock>(At(d, 330, 210));
                    // GetSpeed is called by reflection because At returns the base Entity type.
                    Assert.Equal(1.5f, At(d, 390, 210).GetType().GetMethod("GetSpeed").Invoke(At(d, 390, 210), null));
                    Assert.Equal("sign.png", At(d, 450, 210).GetDialogFilename());
                    Assert.True(At(d, 450, 210).HasDialog());
                }
            });
        }

        [Fact]
        public void ATeleporterToAMissingLevelCreatesAndSavesIt()
        {
            string file = Path.Combine("Content", "levels", "editornew.lvl");
            Saving(file, () =>
            {
                using (GameDriver d = StartEditor())
                {
                    // Off its cell centre at (600, 600), the player overlaps the cell up and left of it.
                    StoryTests.Player(d).movePosition(new Vector2(600, 600));
                    // (550, 550) falls in the cell centred at (570, 570), the one the player
                    // overlaps.
                    Place(d, "teleporter_block", "wall", 550, 550);
                    Select(d, 550, 550);
                    Key(d, Keys.D1);
                    Type(d, 5, "editornew");
                    Click(d, PanelX + 120, RowY(10));
                    // Once the destination is saved, the overlapping teleporter's prompt opens a
                    // Paginator, and Interact takes the player through.
                    d.RunUntil(() => d.Game.GetActiveButtonListener() is Paginator);
                    d.Press(ButtonListenerTypes.Interact);
                    d.RunUntil(() => d.Game.GetCurrentLevel().GetName() == "editornew");
                    // The new level is written with Foyer0, the level it was made from, as its
                    // parent.
                    Assert.Contains("parentLevel=\"Foyer0\"", File.ReadAllText(file));
                }
            });
        }

        [Fact]
        public void APanelDragsAlongTheScreenEdgeWithItsRows()
        {
            using (GameDriver d = StartEditor())
            {
                GuiManager gm = d.Game.GetGuiManager();
                Key(d, Keys.D2);
                // The drag starts on the panel at (1200, 20) and ends 100 px left and 380 px down.
                gm.OnLeftMouseDown(Mouse(1200, 20, ButtonState.Pressed));
                gm.OnMouseMove(Mouse(1100, 400, ButtonState.Pressed));
                gm.OnLeftMouseUp(Mouse(1100, 400, ButtonState.Released));
                List<string> tools = d.Game.GetEntityLibrary().GetListOfPossibleEntities();
                // The row is clicked 100 px further left but at its old Y, so the panel followed
                // only the horizontal move.
                Click(d, PanelX - 100 + 12, (tools.IndexOf("normal_block") + 2) * 32 + 8);
                ChooseRepresentation(d, "wall");
                Key(d, Keys.D0);
                Click(d, 330, 210);
                Assert.Equal("normal_block", d.Game.GetEntityLibrary().GetEntityType(At(d, 330, 210)));
            }
        }

        [Fact]
        public void TheToolsPanelDragsUpUntilItsLastRowCopyShows()
        {
            using (GameDriver d = StartEditor())
            {
                GuiManager gm = d.Game.GetGuiManager();
                Place(d, "normal_block", "wall", 330, 210);
                // The entity is selected before the panel is dragged, so the copy tool chosen
                // below has something to copy.
                Select(d, 330, 210);
                Key(d, Keys.D2);
                gm.OnLeftMouseDown(Mouse(1200, 700, ButtonState.Pressed));
                gm.OnMouseMove(Mouse(1200, 600, ButtonState.Pressed));
                gm.OnLeftMouseUp(Mouse(1200, 600, ButtonState.Released));
                // The copy row, 736-750 on the panel, shows at the screen's bottom edge.
                Click(d, PanelX + 12, 714);
                Key(d, Keys.D0);
                Click(d, 450, 210);
                Assert.Equal("normal_block", d.Game.GetEntityLibrary().GetEntityType(At(d, 450, 210)));
            }
        }

        [Fact]
        public void ARepresentationWithNoBoxSavesWithoutOneAndKeepsItsWholeTextureBox()
        {
            Saving(RepresentationFile, () =>
            {
                using (GameDriver d = StartEditor())
                {
                    Entity teleporter = StoryTests.Get(d, "teleLab1");
                    Rectangle box = teleporter.getCollisionBox();
                    Select(d, 210, 630);
                    // With no collision box the window is shorter: row 2 here takes the framerate
                    // scale, and Save sits at row 7, not row 11.
                    Key(d, Keys.D4);
                    Type(d, 2, "2");
                    Click(d, PanelX + 120, RowY(7));
                    // No dialog text means the save raised no error.
                    Assert.Null(StoryTests.DialogText(d));
                    string saved = File.ReadAllText(RepresentationFile);
                    Assert.Contains("<framerate_scale>2</framerate_scale>", saved);
                    Assert.DoesNotContain("collisionRectangle", saved);
                    // The box taken from the whole texture is the same after the save as before
                    // it.
                    Assert.Equal(box, teleporter.getCollisionBox());
                }
            });
        }

        [Fact]
        public void AfterARepresentationSaveEachBlockDrawsOnceAndARemovedOneGoes()
        {
            Saving(RepresentationFile, () =>
            {
                using (GameDriver d = StartEditor())
                {
                    Entity block = PlaceAndSaveABox40Wide(d, 330, 210);
                    Place(d, "normal_block", "playerBlock", 390, 210);
                    EntityRepresentation placed = At(d, 390, 210).getRepresentation();
                    List<EntityRepresentation> drawn = d.Game.GetRepresentationManager().getRepresentations();
                    // Saving a representation must leave each representation in the drawn list
                    // once, the saved one included.
                    Assert.Single(drawn, r => r == block.getRepresentation());
                    Assert.Single(drawn, r => r == placed);
                    RightClick(d, 390, 210);
                    // Removing the block also drops its representation from that list.
                    Assert.DoesNotContain(placed, drawn);
                }
            });
        }

        [Fact]
        public void ALevelEnteredAgainIsSavedWithItsOpeningScene()
        {
            string file = Path.Combine("Content", "levels", "Foyer0.lvl");
            Saving(file, () =>
            {
                using (GameDriver d = StartEditor())
                {
                    StoryTests.Teleport(d, 3, 10, "lab1");
                    // Leaving lab1 for Foyer0 enters that level again; the wait runs until the
                    // game is back in RunningGame there.
                    d.Game.ReturnToLab();
                    d.RunUntil(() => d.Game.GetCurrentLevel().GetName() == "Foyer0" && d.Game.GetGameState() == GameStates.RunningGame);
                    Key(d, Keys.D9);
                    // With no row typed, Save writes the level under its current name.
                    Click(d, PanelX + 120, RowY(11));
                    Assert.Equal("Level Saved: Foyer0", StoryTests.DialogText(d));
                    // The saved file keeps the opening scene of the level that was entered again.
                    Assert.Contains("openScene=\"intro.txt\"", File.ReadAllText(file));
                }
            });
        }

        [Fact]
        public void ATeleportersPromptNamesItsSavedDestination()
        {
            using (GameDriver d = StartEditor())
            {
                Select(d, 210, 630);
                Key(d, Keys.D1);
                Type(d, 5, "final");
                // Row 6 is emptied by Type's Ctrl+Backspace, with nothing typed after it.
                Type(d, 6, "");
                Click(d, PanelX + 120, RowY(10));
                StoryTests.Put(d, 3, 10);
                // The prompt names final, the destination saved above.
                Assert.Equal("Press _X_ to change to final.", StoryTests.DialogText(d));
            }
        }
    }
}
