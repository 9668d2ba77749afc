/*
 * Holds the tunable values read through Singletons.Instance.Globals: gameplay and debug switches,
 * menu and dialog text, layout sizes, timings and colors. Every member is a public mutable field
 * with an inline default, and Initialize is empty, so readers get these defaults unless code
 * assigns a field. AudioSystem reads Audio_IsAudioOn once when it is built. CutScene multiplies
 * EndScreenScrollSpeed by elapsed milliseconds to get its scroll step. ProgressNotifier uses
 * RechargeBarAlpha as the alpha of its draw color.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class Globals
    {
        // gameplay
        public int FramesToSkipAfterLoadingLevel = 2;
        public bool AlwaysHasSaveData = false;
        public bool UnlockAllLevels = false;
		
        // Debugging
        public bool IsRenderingCollisionBoxes = false;
        public bool IsLevelEditorOn = false;
        /// <summary>
        /// Zero here, set apart from the other logo timings that are grouped further down.
        /// </summary>
        public float SecondLogoFadeOutTime = 0;
        public bool HeatGun_ForceOn = false;
        public bool Controller_ForceOn = false;
        public bool RoboBuddy_StartWith = false;
        public bool IsPlayer_KilledByBadBlock = false;

        // Audio stuff
        public bool Audio_IsAudioOn = true;

        // Level Editor
        public Vector2 LevelEditorDim = new Vector2(400, 720);
        /// <summary>
        /// Screen position of the editor tool panel; the 400-wide panel at X 880 ends at the right
        /// edge of the 1280-wide screen.
        /// </summary>
        public Vector2 LevelEditorPos = new Vector2(880, 000);
        /// <summary>
        /// The panel position above applies with this flag set to true.
        /// </summary>
        public bool LevelEditorIsToolsMovable = true;

        //////////////////////////////////////////////////////

        public int PlayerSpeed = 5;
        public int FollowEntitySpeed = 5;
        public int FleeEntitySpeed = 5;

        public int DialogNoteWidth = 40;
        public int DialogNoteHeight = 40;
        /// <summary>
        /// The note width and height above are used together with this padding.
        /// </summary>
        public int DialogNotePadding = 8;
        
        public float SolsaLioLogoTime = 3000;
        public float SolsaLioLogoFadeInTime = 1000;
        public float SolsaLioLogoFadeOutTime = 1000;
        public float SecondLogoTime = 5500;
        public float DelayBetweenIntroScreens = 500;

        // Main Menu
        public string MainMenuSinglePlayerString = "Play Game";
        public string MainMenuMultiplayerString = "Two Player";
        public string MainMenuOptionString = "Options";
        public string MainMenuExitString = "Exit to Dashboard";

        // Pause Menu
        public string PauseScreenReturnToLabString = "Return to Lab";
        public string PauseScreenOptionsString = "Options";
        public string PauseScreenRestartLevelString = "Retry Level";

        // Exit Dialog
        public string RestartLevelQuery = "Are you sure you retry the level?";
        public string ReturnToLabQuery = "Are you sure you want to return to Lab?";
        public string ReturnToMainMenuQuery = "Are you sure you want to return to the Main Menu?";
        public string OptionsQuery = "Options";
        public string ExitQuery = "Are you sure you want to exit the game?";
        public string Confirm = "Yes";
        public string Cancel = "No";
        /// <summary>
        /// The exit dialog's size, with this width and the height below.
        /// </summary>
        public int ExitDialogWidth = 640;
        public int ExitDialogHeight = 480;

        // Pause Dialog
        public string PauseQuery = "Are you sure you want to return to the Main Menu?";
        public string PauseConfirm = "Yes";
        public string PauseDeny = "No";
        /// <summary>
        /// Used together with the box style name below.
        /// </summary>
        public int DialogDiameterInflation = 10;
        public string DialogBoxStyle = "dialog";

        // Win and Lose Menu
        public string LoseStatement = "You've failed...";
        public string WinStatement = "You've rescued all robots for this area!";
        public string MPStatement1 = "Player 1 Wins! Awesome!";
        public string MPStatement2 = "Player 2 Wins! Radical!";

        // Stuff for Entity Dialog
        public Color DefaultDialogColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Color components run from 0 to 1, so this and the default dialog color above are opaque
        /// white, which draws tinted textures unchanged.
        /// </summary>
        public Color WindowColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Width and height of the entity dialog box.
        /// </summary>
        public Vector2 DialogBoxDimensions = new Vector2(1000, 300);

        // Heat Gun Stuff
        public float HeatGun_ThawTime = 2.5f;
        /// <summary>
        /// The name of the entity that the heat gun uses as its puddle.
        /// </summary>
        public string HeatGun_PuddleName = "obs_1x1_puddle";

        // Level stuff
        public string FirstSinglePlayerLevel = "Foyer0";
        /// <summary>
        /// The starting level names for one-player and two-player play.
        /// </summary>
        public string FirstMultiPlayerLevel = "mphub";

        // Controller
        public float Controller_Timer = 0.5f;

        // Scrolling stuff
        public int EndScreenScrollSpeed = 1;

        public string ClearSaveQuery = "Clear Save Game";
        public string CreditsQuery = "Credits";
        public string ReallyClearSaveQuery = "Are you SURE you want to clear your Save Data?";

        // Player
        public int PlayerBorderForRegularBlocks = 20;
        
        // Progress Notifier
        public float RechargeBarAlpha = 0.75f;

        // robo bud Entity
        public Vector2 Player_CollisionBoxDimensionOverride = new Vector2(20, 18);

        // dust Entity
        public float HoverAmplitude = 4f;
        public float HoverSpeed = 5f;

        public string WaitingForAnotherPlayerToHitSomething = "Waiting for another Controller to hit something.";
        /// <summary>
        /// Same text as the string above.
        /// </summary>
        public string WaitingForAnotherPlayerToHitSomethingPC = "Waiting for another Controller to hit something.";

        // FadeOut
        public float FadeTime = 0.5f;

        // Credits
        public float Credits_TimeToReachTop = 8.0f;
        public float Credits_TimeBetweenGeneratingNewLine = 1;
        /// <summary>
        /// The credits timings sit above this darkness value.
        /// </summary>
        public float Credits_Darkness = 0.25f;

        // Entity Manager
        public int Player_KilledByBadBotDistance = 24;

        // notifier
        public int NotifierOffset = 6;

        // Level data
        public int TimerX = 100, TimerY = -15;
        /// <summary>
        /// Screen offsets for the level timer and counter; both Y values are negative.
        /// </summary>
        public int CounterX = 500, CounterY = -15;

        //dialog
        public string DialogAvailableIcon = "gui\\xboxControllerButtonX";
        
        public void Initialize()
        {

        }
    }
}
