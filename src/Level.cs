using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
using System.Xml.Linq;
using System.Xml;

namespace ProjAlpha
{
    /*
     * Function: Level
     * Usage: Level level = new Level(game, filename);
     * Purpose: Holds a level that is loaded from XML
     * Assumptions: The filename points to a level file
     */
    public class Level
    {
        protected List<EntityRepresentation> m_representations;
        protected List<Entity> m_initialEntities;
        protected string m_levelName;
        protected string m_displayName;
        protected int m_numToRescue;
        protected string m_rootLevel;
        protected string m_filename;
        protected EntityLibrary m_entityLibrary;
        protected Texture2D m_tileImage;
        protected string m_tileImageName;
        protected Game1 m_game;
        protected int m_worldNum;
        protected bool m_loaded;
        protected string m_musicCue;
        protected string m_endGamePath;
        protected string m_openScenePath;
        protected string m_scrollDir;
        protected string newDir;

        //Image stuff
        protected List<Texture2D> m_endGameScreens;
        protected List<Texture2D> m_openSceneScreens;

        /*
         * Function: Level
         * Usage: Level level = new Level(game, filename);
         * Purpose: Create a level bound to a level file, which can be loaded later
         * Assumptions: None
         */
        public Level(Game1 game, string filename)
        {
            Init();
            m_game = game;
            m_loaded = false;
            m_filename = filename;
            m_endGamePath = "";
            m_endGameScreens = new List<Texture2D>();
            m_openSceneScreens = new List<Texture2D>();
        }

        public bool isLoaded()
        {
            return m_loaded;
        }

        public string getFileName()
        {
            return m_filename;
        }

        protected void Init()
        {
            m_representations = new List<EntityRepresentation>();
            m_initialEntities = new List<Entity>();
            m_numToRescue = 0;
            m_rootLevel = "";
            m_tileImageName = "";
        }

        /*
         * Function: GetName
         * Usage: String levelName = level.GetName();
         * Purpose: Acquire level's codename
         * Assumptions: None
         */
        public String GetName()
        {
            return m_levelName;
        }

        /*
         * Function: GetNumToRescue
         * Usage: int x = level.GetNumToRescue();
         * Purpose: Acquire amount of buddies that need to be rescued
         * Assumptions: None
         */
        public int GetNumToRescue()
        {
            return m_numToRescue;
        }

        /*
         * Function: GetRootLevelName
         * Usage: string rootLevel = getRootLevelName();
         * Purpose: Get filename of the root level. Doesn't check if it's actually a level, though.
         * Assumptions: None
         */
        public string GetRootLevelName()
        {
            return m_rootLevel;
        }

        /*
         * Function: GetTileImageName
         * Usage: string image = GetTileImageName();
         * Purpose: Gets the tile which will create the entity backgrounds
         * Assumptions: None
         */
        public string GetTileImageName()
        {
            return m_tileImageName;
        }

        /*
         * Function: GetTileImage
         * Usage: Texture2D image = GetTileImage();
         * Purpose: Gets the tile which will create the entity backgrounds
         * Assumptions: None
         */
        public Texture2D GetTileImage()
        {
            return m_tileImage;
        }

        /*
         * Function: SetName
         * Usage: level.SetName(levelName);
         * Purpose: Change the level's codename
         * Assumptions: None
         */
        public void SetName(string name)
        {
            m_levelName = name;
        }

        /*
         * Function: SetDisplayName
         * Usage: level.SetDisplayName(displayName);
         * Purpose: Change the displayName
         * Assumptions: None
         */
        public void SetDisplayName(string name)
        {
            m_displayName = name;
        }

        /*
         * Function: SetRootLevelName
         * Usage: level.SetRootLevelName("level1");
         * Purpose: Changes the name of the root level. Doesn't check if it's actually a level, though.
         * Assumptions: None
         */
        public void SetRootLevelName(string rootLevel)
        {
            m_rootLevel = rootLevel;
        }

        /*
         * Function: SetNumToRescue
         * Usage: level.SetNumToRescue(20);
         * Purpose: Change the count of buddies that need to be rescued
         * Assumptions: None
         */
        public void SetNumToRescue(int num)
        {
            m_numToRescue = num;
        }

        /*
         * Function: GetWorldNum
         * Usage: int num = this.GetWorldNum();
         * Purpose: Get the world num that this level is in.
         * Assumptions: None
         */
        public int GetWorldNum()
        {
            return m_worldNum;
        }

        /*
         * Function SetMusicCue()
         * Usage: level.SetMusicCue("Cue");
         * Purpose: Set the musicCue for the level
         * Assumptions: None
         */
        public void SetMusicCue(string newCue)
        {
            m_musicCue = newCue;
        }

        /*
         * Function: GetMusicCue()
         * Usage: string cue = level.GetMusicCue();
         * Purpose: Get the string of the music cue to prepapre get/play/stop music cues
         * Assumptions: None
         */
        public string GetMusicCue()
        {
            return m_musicCue;
        }

        /*
         * Function: GetDisplayName()
         * Usage: string dispName = level.GetDisplayName();
         * Purpose: Gets the display name of the level
         * Assumptions: None
         */
        public string GetDisplayName()
        {
            return m_displayName;
        }

        /*
         * Function: SetBeatLevelScreenPath()
         * Usage: level.SetBeatLevelScreenPath("MyFile.txt");
         * Purpose: Sets the path to the text file that stores the different text screens for the end of the level.
         * Assumptions: The path is relative to the "Content\Cutscenes" directory
         */
        public void SetBeatLevelScreenPath(string newPath)
        {
            m_endGamePath = newPath;
            loadBeatLevelScreens();
        }

        /* Function: SetOpenSceneScreenPath
         * Usage: level.SetOpenSceneScreenPath("MyFile.txt");
         * Purpose: Sets the path to the text file that lists the opening scene images and loads them.
         * Assumptions: The path is relative to the "Content\Cutscenes" directory
         */
        public void SetOpenSceneScreenPath(string newPath)
        {
            m_openScenePath = newPath;
            loadOpenLevelScreens();
        }

        public void SetWorldNum(int newNum)
        {
            m_worldNum = newNum;
        }

        public void SetScrollDir(string scrollDir)
        {
            m_scrollDir = scrollDir;
        }

        /*
         * Function: SaveLevel
         * Usage: level.SaveLevel(game);
         * Purpose: Writes the level's XML to its file outside AND inside content, overwriting what was there
         * Assumptions: None
         */
        public void saveLevel(Game1 game)
        {
            // The level is written twice: once to the source tree's content folder, five
            // directories above the runtime content root (src/bin/Debug/net10.0/Content), and once
            // to the content folder the game runs from. Each write overwrites any existing file
            // with the same name. The first is skipped where there is no source tree above, as in
            // the tests' output folder.
            string pathToMyContent = Path.Combine(game.Content.RootDirectory, "..", "..", "..", "..", "..", "src", "Content", "levels");
            string pathToBasicContent = Path.Combine(game.Content.RootDirectory, "levels");
            string filename = this.GetName();
            string xmlfilename = filename + ".lvl";
            string thePath = Path.Combine(pathToMyContent, xmlfilename);
            string thePathBasic = Path.Combine(pathToBasicContent, xmlfilename);

            // This saves the live entities held by the game's entity manager, not
            // m_initialEntities. Whatever is currently in play is what gets written.
            if (Directory.Exists(pathToMyContent))
            {
                saveTheLevel(game, thePath, m_levelName, m_entityLibrary, game.GetEntityManager(), m_levelName, m_displayName);
            }
            saveTheLevel(game, thePathBasic, m_levelName, m_entityLibrary, game.GetEntityManager(), m_levelName, m_displayName);
        }

        public List<Texture2D> getBeatLevelScreens()
        {
            return m_endGameScreens;
        }

        public List<Texture2D> getOpenSceneScreens()
        {
            return m_openSceneScreens;
        }

        public int checkOpenSceneScreens()
        {
            return m_openSceneScreens.Count;
        }

        /*
         * Function: getBeatLevelScreenPath()
         * Usage: string endGamePath = level.getBeatLevelScreenPath();
         * Purpose: Returns a string contaniging the path to a text file that holds a list of image file names for the level to use.
         * Assumptions: The path is relative to the "Content\Cutscenes" directory
         */
        public string getBeatLevelScreenPath()
        {
            return m_endGamePath;
        }

        public string getOpenScenePath()
        {
            return m_openScenePath;
        }

        public string GetScrollDir()
        {
            return m_scrollDir;
        }

        public void loadOpenLevelScreens()
        {
            if (m_openScenePath == null)
                return;
            // The path is relative to the working directory, but the textures are loaded through
            // the content manager using a "Cutscenes\\" asset prefix.
            string pathToScreen = Path.Combine("Content", "Cutscenes", m_openScenePath);
            if (File.Exists(pathToScreen))
            {
                m_openSceneScreens = new List<Texture2D>();
                StreamReader texts = null;
                try
                {
                    texts = new StreamReader(pathToScreen);
                    string filename;
                    // Reading stops at end of file or at the first empty line, so any image names
                    // after a blank line are ignored. The list is only replaced when the list file
                    // exists; otherwise the images loaded earlier are kept.
                    while ((filename = texts.ReadLine()) != null && filename.Length > 0)
                    {
                        // A texture that fails to load ends the loop. The images loaded before the
                        // failure stay in the list, and the reader is still closed afterwards.
                        m_openSceneScreens.Add(m_game.GetContent().Load<Texture2D>("Cutscenes\\" + filename));
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                if (texts != null)
                {
                    texts.Close();
                }
            }
        }
       
       /*
        * Function: loadBeatLevelScreens()
        * Usage: Level.loadBeatLevelScreens();
        * Purpose: Loads all the images specified by the text file and loads them into a List.
        *          Assumes load already occured once. This is because the XML is loaded seperately from the image loading.
        * Assumptions: 
        */
        public void loadBeatLevelScreens()
        {
            if (m_endGamePath == null)
                return;
            string pathToScreen = Path.Combine("Content", "Cutscenes", m_endGamePath);
            if (File.Exists(pathToScreen))
            {
                m_endGameScreens = new List<Texture2D>();
                StreamReader texts = null;
                try
                {
                    // Same rules as the opening scene: reading stops at the first blank line or
                    // failure, and the old list is kept if the list file is missing.
                    texts = new StreamReader(pathToScreen);
                    string filename;
                    while ((filename = texts.ReadLine()) != null && filename.Length > 0)
                    {
                        m_endGameScreens.Add(m_game.GetContent().Load<Texture2D>("Cutscenes\\" + filename));
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                if (texts != null)
                {
                    texts.Close();
                }
            }
        }


        /*
         * Function: SaveTheLevel
         * Purpose: Write a level out to the filePath based on the current state of the level
         * Note: This only saves the initial level, so none of the player's changes are saved (i.e. don't use it in Game-play)
         */
        protected void saveTheLevel(Game1 game, string filePath, string levelid, EntityLibrary eLibrary, EntityManager eManager, string lName, string dName)
        {
            XmlTextWriter writer = new XmlTextWriter(filePath, null);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("level");
            writer.WriteAttributeString("id", levelid);
            writer.WriteAttributeString("parentLevel", GetRootLevelName());
            writer.WriteAttributeString("toRescue", GetNumToRescue().ToString());
            writer.WriteAttributeString("tileImage", GetTileImageName());
            writer.WriteAttributeString("displayName", GetDisplayName());
            writer.WriteAttributeString("worldNum", GetWorldNum().ToString());
            // These attributes are only written when they are set. loadTheLevel treats a missing
            // attribute as null, so saving and then loading the level keeps that state.
            if ((m_endGamePath != null) && !m_endGamePath.Equals(""))
            {
                writer.WriteAttributeString("cutScene", getBeatLevelScreenPath());
            }

            if ((m_openScenePath != null) && !m_openScenePath.Equals(""))
            {
                writer.WriteAttributeString("openScene", getOpenScenePath());
            }
            // The music cue and the scroll direction are skipped when null, but an empty string is
            // still written out.
            if (GetMusicCue() != null)
            {
                writer.WriteAttributeString("musicCue", GetMusicCue());
            }
            if (GetScrollDir() != null)
            {
                writer.WriteAttributeString("scrollDir", GetScrollDir());
            }

            FactoryArgsXmlOut args = new FactoryArgsXmlOut(writer);
            foreach (Entity entity in eManager.getEntities())
            {
                string name = entity.name;
                
                string type = eLibrary.GetEntityType(entity);
                // An entity is skipped entirely when the library has no type for it or its
                // representation has no name. Such entities do not survive a save.
                if (type != null)
                {
                    string representation = entity.getRepresentation().GetName();
                    if (representation != null)
                    {
                        Vector2 position = entity.getPosition();

                        writer.WriteStartElement("entity");
                        writer.WriteAttributeString("name", name);
                        writer.WriteElementString("type", type);
                        writer.WriteElementString("representation", representation);
                        if (entity.getRepresentation().CurrentTextureName != null && !entity.getRepresentation().CurrentTextureName.Equals(""))
                        {
                            writer.WriteElementString("defaultanim", entity.getRepresentation().CurrentTextureName);
                        }
                       
                        if ("" != entity.GetDialogFilename() && entity.GetDialogFilename() != null)
                        {
                            writer.WriteElementString("dialog", entity.GetDialogFilename());
                        }

                        // The flip element is written before the position, and each type-specific
                        // element is written after it, inside the same entity element.
                        args.SetFlipValue(entity.getRepresentation().GetFlipEffect());

                        writer.WriteStartElement("position");
                        // Both adjustments are 0, so the saved position is the entity's current
                        // position unchanged.
                        int slapthepopupindown = 0;
                        int slapthepopupover = 0;
                        writer.WriteElementString("x", (position.X + slapthepopupover).ToString());
                        writer.WriteElementString("y", (position.Y + slapthepopupindown).ToString());
                        writer.WriteEndElement();

                        LevelChangerEntity entityAsLevelChanger = entity as LevelChangerEntity;
                        if (entityAsLevelChanger != null)
                        {
                            args.SetTeleporterDestination(entityAsLevelChanger.GetLevelDestination());
                            if (entityAsLevelChanger.GetLevelDesinationDisplayName() != null && !entityAsLevelChanger.GetLevelDesinationDisplayName().Equals(""))
                            {
                                args.SetTeleporterDisplayName(entityAsLevelChanger.GetLevelDesinationDisplayName());
                            }
                            // Requirements are written when either value is non-zero, so both read
                            // back as saved; on load, a missing value reads back as 0.
                            if (entityAsLevelChanger.RequiredCompleted != 0 || entityAsLevelChanger.RequiredWorld != 0)
                            {
                                args.SetTeleportationRequirements(entityAsLevelChanger.RequiredCompleted, entityAsLevelChanger.RequiredWorld);
                            }
                            args.SetPlayEffect(entityAsLevelChanger.canPlayEffect());
                        }
                        ConveyorEntity entityAsConveyor = entity as ConveyorEntity;
                        if (entityAsConveyor != null)
                        {
                            args.SetConveyorBeltSpeed((entityAsConveyor).GetSpeed().ToString());
                            args.SetConveyorBeltDirection(entityAsConveyor.GetDirection());
                        }
                        DoorEntity entityAsDoor = entity as DoorEntity;
                        if (entityAsDoor != null)
                        {
                            args.SetListensTo(entityAsDoor.GetTriggerName());
                        }
                        PathEntity entityAsPath = entity as PathEntity;
                        if (entityAsPath != null)
                        {
                            args.SetPathFilename(entityAsPath.getPathFilename());
                        }
                        TurretEntity entityAsTurret = entity as TurretEntity;
                        if (entityAsTurret != null)
                        {
                            args.SetFacing(((entityAsTurret).getFacing()).ToString());
                        }
                        PowerUnlockerEntity entityAsPowerUnlocker = entity as PowerUnlockerEntity;
                        if (entityAsPowerUnlocker != null)
                        {
                            args.SetPower(entityAsPowerUnlocker.getPowerNum());
                        }
                        // An entity that is both an unlocker and a locker would write a "power"
                        // element twice.
                        PowerLocker entityAspowerLocker = entity as PowerLocker;
                        if (entityAspowerLocker != null)
                        {
                            args.SetPower(entityAspowerLocker.getPowerNum());
                        }
                        writer.WriteEndElement(); //entity
                    }
                }
            }
            writer.WriteFullEndElement(); //level
            writer.Close();
        }
        
        /*
         * Function: LoadTheLevel
         * Usage: level.loadTheLevel(eLibrary, loadEntities, loadScenes)
         * Purpose: Load xml from the level's file.
         * Note:	loadEntities - if false, then only the level's rescue count, world number and music cue are loaded
         *				       if true, then the root level, tile image and entities are loaded as well
         *			loadScenes - if true, then the cutscene images are loaded; the scroll direction and cutscene paths are read either way
         */
        public void loadTheLevel(EntityLibrary eLibrary, bool loadEntities, bool loadScenes)
        {
            m_entityLibrary = eLibrary;
            // Takes the text after the last directory separator and drops the last four
            // characters, assuming a four-character extension such as ".lvl". For example,
            // "levels/lab1.lvl" gives "lab1". A name with no separator still works, because
            // LastIndexOf returns -1 and the start index becomes 0.
            m_levelName = m_filename.Substring(m_filename.LastIndexOf(Path.DirectorySeparatorChar) + 1, m_filename.Length - (m_filename.LastIndexOf(Path.DirectorySeparatorChar) + 5));
            Console.WriteLine("Loading level ");
            Console.WriteLine(m_levelName);
            // Attributes that are missing fall back to 0 or null. An attribute that is present but
            // not a number makes Convert.ToInt32 throw, and the level is then not marked as
            // loaded.
            XDocument doc = XDocument.Load(m_filename);
            XElement level = doc.Element("level");
            if (level.Attribute("toRescue") != null)
                m_numToRescue = Convert.ToInt32(level.Attribute("toRescue").Value);
            else
                m_numToRescue = 0;

            if (level.Attribute("worldNum") != null)
                m_worldNum = Convert.ToInt32(level.Attribute("worldNum").Value);
            else
                m_worldNum = 0;

            if (level.Attribute("musicCue") != null)
                m_musicCue = level.Attribute("musicCue").Value;
            else
                m_musicCue = null;

            // Without loadScenes, the scroll direction and cutscene paths are still read, so a
            // save writes them back, but no images are loaded.
            if (loadScenes)
            {
                Console.WriteLine("Loading scenes");
                if (level.Attribute("scrollDir") != null)
                {
                    m_scrollDir = level.Attribute("scrollDir").Value;
                }
                else
                {
                    m_scrollDir = null;
                }
                if (level.Attribute("cutScene") != null)
                {
                    m_endGamePath = level.Attribute("cutScene").Value;
                    loadBeatLevelScreens();
                }
                else
                {
                    m_endGamePath = null;
                }

                if (level.Attribute("openScene") != null)
                {
                    m_openScenePath = level.Attribute("openScene").Value;
                    loadOpenLevelScreens();
                }
                else
                {
                    m_openScenePath = null;
                }
            }
            else
            {
                m_scrollDir = (string)level.Attribute("scrollDir");
                m_endGamePath = (string)level.Attribute("cutScene");
                m_openScenePath = (string)level.Attribute("openScene");
            }

            if (loadEntities)
            {
                Console.WriteLine("Loading all...");

                //remember info about the level
                if (level.Attribute("parentLevel") != null)
                {
                    m_rootLevel = level.Attribute("parentLevel").Value;
                }
                if (level.Attribute("tileImage") != null)
                {
                    SetAndLoadTileName(level.Attribute("tileImage").Value);
                }

                List<string> loadedTiles = new List<string>();
                foreach (XElement entity in doc.Descendants("entity"))
                {
                    //set all the parameters from the file
                    string name = entity.Attribute("name").Value;
                    string type = entity.Element("type").Value;
                    string representation = entity.Element("representation").Value;
                    string defaultAnim = "";
                    if (entity.Element("defaultanim") != null)
                    {
                        defaultAnim = entity.Element("defaultanim").Value;
                    }

                    // A representation of "gui\\zkey" is swapped for the x-button representation
                    // and animation as the level is loaded.
                    if (representation == "gui\\zkey")
                    {
                        representation = "xbutton";
                        defaultAnim = "gui\\xbutton";
                    }

                    string dialogFile = "";
                    if (entity.Element("dialog") != null)
                    {
                        dialogFile = entity.Element("dialog").Value;
                    }

                    FactoryArgsXmlIn args = new FactoryArgsXmlIn(entity);
                    String flipeffect = args.GetFlipValue();

                    // An entity with an empty representation is skipped before its position is
                    // read. Any other entity must have position x and y elements, or loading
                    // throws.
                    if ("" != representation)
                    {
                        Vector2 position = new Vector2(
                            Convert.ToSingle(entity.Element("position").Element("x").Value),
                            Convert.ToSingle(entity.Element("position").Element("y").Value));

                        Entity anEntity = m_entityLibrary.CreateEntityType(args, type, name);
                        if (anEntity != null)
                        {
                            EntityRepresentation rep = eLibrary.getRepresentation(representation);
                            // An entity whose representation cannot be found is dropped without
                            // any message. An unknown type is logged instead.
                            if (rep != null)
                            {
                                loadedTiles.Add(representation);
                                anEntity.movePosition(position);
                                if (!defaultAnim.Equals(""))
                                {
                                    // The animation is changed on the representation before it is
                                    // attached to the entity.
                                    rep.changeAnimation(defaultAnim);
                                }
                                anEntity.setRepresentation(rep);
                                anEntity.getRepresentation().SetFlipEffectViaString(flipeffect);
                                if ("" != dialogFile)
                                {
                                    anEntity.SetDialogFilename(dialogFile);
                                }
                                m_representations.Add(anEntity.getRepresentation());
                                m_initialEntities.Add(anEntity);
                            }
                        }
                        else
                        {
                            Console.WriteLine("Level " + m_levelName + " was told to load an entity of type " + type + " which it could not find a definition for.");
                        }
                    }
                }
            }
            // The level is marked loaded even when only part of it was loaded. The flag does not
            // say which parts were loaded.
            m_loaded = true;
        }

        /*
         * Function: SetAndLoadTileName - wrapper for m_entityLibrary.getTile
         * Usage: level.SetAndLoadTileName(tilename);
         * Purpose: Changes the name of the tile and loads the tile image within the GraphicsDevice
         * Assumptions: None
         */
        public void SetAndLoadTileName(string name)
        {
            m_tileImageName = name;
            // An empty name leaves the previous tile texture in place.
            if ("" != m_tileImageName)
            {
                m_tileImage = m_entityLibrary.getTile(m_tileImageName);
            }
        }


        /*
         * Function: ReloadLevel
         * Usage: reloadLevel();
         * Purpose: Clears the level's data and loads its entities from the level file again
         * Assumptions: The level was loaded once before
         */
        protected void reloadLevel()
        {
            // Init empties the entity lists first; otherwise loading again would add every entity
            // a second time.
            Init();
            loadTheLevel(m_entityLibrary, true, false);
        }

        /*
         * Function: InitializePlayersPosition
         * Usage: level.InitializePlayersPosition();
         * Purpose: Places the single player next to the level changer that leads to the last level played.
         * Assumptions: None
         */
        public void InitializePlayersPosition()
        {
            PlayerEntity p = null;
            int numPlayers = 0;
            foreach (var entity in m_initialEntities)
            {
                entity.reset();
                if (entity is PlayerEntity)
                {
                    p = (PlayerEntity)entity;
                    numPlayers++;
                }
            }

            // The player is only placed when the level has exactly one player entity. With zero
            // players or several, the positions from the file are kept as they are.
            if (p != null && numPlayers == 1)
            {
                List<Entity> levelChangers = m_game.GetEntityManager().getEntitiesOfType(typeof(LevelChangerEntity));
                Vector2 levchanpos = new Vector2();
                bool found = false;
                foreach (LevelChangerEntity levchan in levelChangers)
                {
                    // Only the first level changer whose destination is the last level played is
                    // used. If none matches, the player stays at its loaded position.
                    if (levchan.GetLevelDestination().Equals(m_game.getLastLevelPlayed()))
                    {
                        levchanpos = new Vector2(levchan.getPosition().X, levchan.getPosition().Y);
                        found = true;
                        break;
                    }
                }

                if (found == true)
                {
                    // The order of offsets matters: index 0 is below the door, 1 is to the left, 2
                    // is above and 3 is to the right. The facing chosen further down depends on
                    // these indices, so reordering this list changes which way the player starts
                    // out facing.
                    List<Vector2> offSets = new List<Vector2>(); //starts each level with the player facing down
                    int offset = 60;
                    // The anchor is lifted by the player's full collision height, then the offsets
                    // are built around it. For example, with a door at (100, 200), a height of 40
                    // and an offset of 60, the first spot is (100, 200 - 40 + 60 - 20) = (100,
                    // 200).
                    levchanpos.Y -= p.getCollisionBox().Height;
                    offSets.Add(new Vector2(levchanpos.X, (levchanpos.Y + offset) - (p.getCollisionBox().Height / 2)));
                    offSets.Add(new Vector2(levchanpos.X - offset, levchanpos.Y));
                    offSets.Add(new Vector2(levchanpos.X, levchanpos.Y - offset));
                    offSets.Add(new Vector2(levchanpos.X + offset, levchanpos.Y));
                    offSets.Add(new Vector2(levchanpos.X, levchanpos.Y - (p.getCollisionBox().Height / 2)));
                    
                    // This runs in two passes. The first pass tries the five spots around the
                    // door. The second pass adds the door's own position and also accepts
                    // overlapping the door itself, so the player can still be placed when every
                    // spot next to the door is blocked.
                    for (int step = 0; step < 2; step++)
                    {
                        if (step == 1)
                        {
                            offSets.Add(new Vector2(levchanpos.X, levchanpos.Y));
                        }
                        bool posAllocated = false;
                        for (int i = 0; i < offSets.Count; i++)
                        {
                            Vector2 spot = offSets[i];
                            // The player is moved twice to the same position. Keep both calls
                            // until it is clear what moveToPosition does with the previous
                            // position.
                            p.moveToPosition(spot);
                            p.moveToPosition(spot);
                            // Pickups that unlock powers and empty blocks do not count as
                            // obstacles. Anything else that overlaps the player rules that spot
                            // out.
                            List<Entity> entities = m_game.GetEntityManager().getEntitiesThatCollideWithInflated(p, 0);
                            bool caught = false;
                            foreach (Entity collidee in entities)
                            {
                                if (step == 1 && collidee.GetType() == typeof(LevelChangerEntity))
                                {

                                }
                                else if (collidee.GetType() == typeof(PowerUnlockerEntity) || collidee.GetType() == typeof(EmptyBlockEntity))
                                {

                                }
                                else
                                {
                                    caught = true;
                                }
                            } 
                            if (caught == false)
                            {
                                // The facing follows the index in the offsets list. The centred
                                // fallback spots, at index 4 and above, face down.
                                if (i == 0)
                                {
                                    p.FaceDown();
                                }
                                else if (1 == i)
                                {
                                    p.FaceLeft();
                                }
                                else if (2 == i)
                                {
                                    p.FaceUp();
                                }
                                else if (3 == i)
                                {
                                    p.FaceRight();
                                }
                                else
                                {
                                    p.FaceDown();
                                }
                                posAllocated = true;
                                break;
                            }
                        }
                        if (posAllocated == true)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /*
        * Function: setLevel
        * Usage: level.setLevel(eManager, rManager, data, skipReload);
        * Purpose: Fills the managers with the level's initial entities and sets up the player, enemies and power unlockers.
        * Assumptions: None
        */
        public void setLevel(EntityManager eManager, RepresentationManager rManager, ProgressData data, bool skipReload)
        {
            eManager.clearAll();
            rManager.clearAll();
            // Unless skipReload is set, the file is reloaded, which rebuilds the initial entities
            // from scratch.
            if (!skipReload)
            {
                // The managers are cleared before this, so the old entities are dropped no matter
                // what the flag is.
                reloadLevel();
            }
            PlayerEntity p = null;
            int numPlayers = 0;
            foreach (Entity e in m_initialEntities)
            {
                e.reset();
                if (e is PlayerEntity)
                {
                    p = (PlayerEntity)e;
                    ((PlayerEntity)e).setController(new SinglePlayerController(m_game, InputManager.Instance.GetRegisteredDeviceNumber(1)), false);
                    ((PlayerEntity)e).updateFunctionAvailability();
                    numPlayers++;
                }
                eManager.addEntity(e);
                rManager.addRepresentation(e.getRepresentation());
            }

            // Entities that follow or flee are only linked when there is a single player.
            // InitializePlayersPosition runs after the entities are added, because it searches the
            // entity manager for level changers and collisions.
            if (p != null && numPlayers == 1)
            {
                List<Entity> followEntities = eManager.getEntitiesOfType(typeof(FollowEntity));
                foreach (FollowEntity followEntity in followEntities)
                {
                    followEntity.setInterestingEntity(p);
                }

                List<Entity> fleeEntities = eManager.getEntitiesOfType(typeof(FleeEntity));
                foreach (FleeEntity fleeEntity in fleeEntities)
                {
                    fleeEntity.setInterestingEntity(p);
                }
                InitializePlayersPosition();
                
            }

            List<Entity> turretEntities = eManager.getEntitiesOfType(typeof(TurretEntity));
            foreach (TurretEntity turret in turretEntities)
            {
                turret.resetLaser();
                // Turrets get p even when there are several players, or null when there is none.
                turret.setInterestingEntity(p);
            }

            List<Entity> powerUnlockers = eManager.getEntitiesOfType(typeof(PowerUnlockerEntity));

            foreach (PowerUnlockerEntity unlocker in powerUnlockers)
            {
                // Power numbers 1, 2 and 3 are mapped to progress flags. Any other number leaves
                // the unlocker's locked state unchanged.
                switch (unlocker.getPowerNum())
                {
                    case 1:
                        if (m_game.getProgress().ControllerUnlocked)
                        {
                            unlocker.setLocked(false);
                        }
                        else
                        {
                            unlocker.setLocked(true);
                        }
                        break;
                    case 2:
                        if (m_game.getProgress().MacrowaverUnlocked)
                        {
                            unlocker.setLocked(false);
                        }
                        else
                        {
                            unlocker.setLocked(true);
                        }
                        break;
                    case 3:
                        if (m_game.getProgress().HasRoboBuddy)
                        {
                            unlocker.setLocked(false);
                        }
                        else
                        {
                            unlocker.setLocked(true);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public void setLevel(EntityManager eManager, RepresentationManager rManager, GameTime startTime, SpriteFont font, ProgressData data, bool skipReload)
        {
            setLevel(eManager, rManager, data, skipReload);
            
            //add the timer for levels that need one
            if (m_numToRescue > 0 && Singletons.Instance.Game.GetGameMode() == GameModes.Single)
            {
                //add the timer 
                LevelTimerEntity timer = new LevelTimerEntity("timer", startTime);
                timer.setRepresentation(new TextEntityRepresentation(font, m_game.Content.Load<Texture2D>("gui\\gui\\UIt")));
                eManager.addEntity(timer);
                Rectangle r = Singletons.Instance.Game.GetSafeDrawRectangle();
                timer.getRepresentation().setZDepth(300);
                // The timer is placed using global offsets measured from the bottom of the safe
                // drawing area. The counter is measured from the bottom-right corner of that area.
                timer.movePosition(new Vector2(Singletons.Instance.Globals.TimerX, r.Y + r.Height - Singletons.Instance.Globals.TimerY));
                rManager.addRepresentation(timer.getRepresentation());

                CallCounterEntity counter = new CallCounterEntity("counter");
                counter.setRepresentation(new TextEntityRepresentation(font, m_game.Content.Load<Texture2D>("gui\\gui\\UIr")));
                eManager.addEntity(counter);
                counter.getRepresentation().setZDepth(300);
                counter.movePosition(new Vector2(r.X + r.Width - Singletons.Instance.Globals.CounterX, r.Y + r.Height - Singletons.Instance.Globals.CounterY));
                rManager.addRepresentation(counter.getRepresentation());
            }

            //add the score tracker for multiplayer
            if (Singletons.Instance.Game.GetGameMode() == GameModes.Multi)
            {
                MultiplayerTrackerEntity tracker = new MultiplayerTrackerEntity("scoreTracker", Singletons.Instance.Game.MultiPlayerTracker);
                tracker.setRepresentation(new TextEntityRepresentation(font));
                eManager.addEntity(tracker);
                tracker.getRepresentation().setZDepth(300);
                tracker.movePosition(new Vector2(20, 10));
                rManager.addRepresentation(tracker.getRepresentation());
            }
        }

        public class FactoryArgsXmlOut : FactoryArgsOut
        {
            protected XmlTextWriter m_writer;

            public FactoryArgsXmlOut(XmlTextWriter writer)
            {
                m_writer = writer;
            }

            public override void SetTeleporterDestination(string value)
            {
                m_writer.WriteElementString("goTo", value);
            }

            public override void SetTeleporterDisplayName(string value)
            {
                m_writer.WriteElementString("displayName", value);
            }

            public override void SetTeleportationRequirements(int reqNum, int world)
            {
                m_writer.WriteElementString("reqNum", reqNum.ToString());
                m_writer.WriteElementString("fromWorld", world.ToString());
            }

            public override void SetListensTo(string value)
            {
                m_writer.WriteElementString("listens_to_trigger", value);
            }

            public override void SetFlipValue(SpriteEffects effect)
            {
                string flipvalue = "";
                // The flip is written as two characters, horizontal then vertical. For example, a
                // horizontal flip only gives "10".
                if (SpriteEffects.FlipHorizontally == (effect & SpriteEffects.FlipHorizontally))
                {
                    flipvalue += "1";
                }
                else
                {
                    flipvalue += "0";
                }

                if (SpriteEffects.FlipVertically == (effect & SpriteEffects.FlipVertically))
                {
                    flipvalue += "1";
                }
                else
                {
                    flipvalue += "0";
                }

                m_writer.WriteElementString("flip", flipvalue);
            }

            public override void SetConveyorBeltSpeed(string value)
            {
                m_writer.WriteElementString("speed", value);
            }

            public override void SetConveyorBeltDirection(string value)
            {
                m_writer.WriteElementString("direction", value);
            }

            public override void SetPathFilename(string value)
            {
                m_writer.WriteElementString("pathFile", value);
            }

            public override void SetPlayEffect(bool canPlay)
            {
                m_writer.WriteElementString("playEffect", canPlay.ToString());
            }

            public override void SetPower(int value)
            {
                m_writer.WriteElementString("power", value.ToString());
            }

            public override void SetFacing(string value)
            {
                m_writer.WriteElementString("facing", value);
            }
        }

        public class FactoryArgsXmlIn : FactoryArgsIn
        {
            protected XElement m_element;

            public FactoryArgsXmlIn(XElement el)
            {
                m_element = el;
            }

            public override string GetTeleporterDestination()
            {
                // This is the only getter here with no default. If "goTo" is missing, it throws.
                return m_element.Element("goTo").Value;
            }

            public override string GetFlipValue()
            {
                if (m_element.Element("flip") == null)
                {
                    // "none" is returned when there is no flip element, instead of the
                    // two-character form written on save.
                    return "none";
                }
                return m_element.Element("flip").Value;
            }

            public override int GetRequiredLevels()
            {
                if (m_element.Element("reqNum") == null)
                {
                    return 0;
                }
                return Convert.ToInt32(m_element.Element("reqNum").Value);
            }

            public override int GetRequiredWorld()
            {
                if (m_element.Element("fromWorld") == null)
                {
                    return 0;
                }
                return Convert.ToInt32(m_element.Element("fromWorld").Value);
            }

            public override string GetTeleporterDisplayName()
            {
                if (m_element.Element("displayName") == null)
                {
                    return "";
                }
                return m_element.Element("displayName").Value;
            }

            public override string GetListensTo()
            {
                if (m_element.Element("listens_to_trigger") == null)
                {
                    return "";
                }
                return m_element.Element("listens_to_trigger").Value;
            }

            public override string GetConveyorBeltSpeed()
            {
                if (m_element.Element("speed") == null)
                {
                    return "0";
                }
                return m_element.Element("speed").Value;
            }

            public override string GetConveyorBeltDirection()
            {
                if (m_element.Element("direction") == null)
                {
                    // A missing direction defaults to "Up", and a missing speed defaults to "0".
                    return "Up";
                }
                return m_element.Element("direction").Value;
            }

            public override string GetPathFilename()
            {
                if (m_element.Element("pathFile") == null)
                {
                    return "";
                }
                return m_element.Element("pathFile").Value;
            }

            public override bool CanPlayEffect()
            {
                if (m_element.Element("playEffect") == null)
                {
                    return false;
                }
                return Convert.ToBoolean(m_element.Element("playEffect").Value);
            }

            public override int GetPower()
            {
                if (m_element.Element("power") == null)
                {
                    // -1 means no power is set. setLevel then leaves such an unlocker as it was.
                    return -1;
                }
                return Convert.ToInt32(m_element.Element("power").Value);
            }

            public override string getFacing()
            {
                if (m_element.Element("facing") == null)
                {
                    return "";
                }
                return m_element.Element("facing").Value;
            }
        }
    }
}
