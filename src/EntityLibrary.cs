/*
 * Keeps an index of representation names read from XML files, loads those representations into a
 * cache and hands out copies of them. It also writes representations back as .rep XML and builds
 * entities through a table of factories keyed by type name. The constructor sets up the factories
 * and the list of names that must stay cached. LoadRepresentations then fills the index and loads
 * every tile texture. After that, needToLoadMore, loadAnotherRep and loadingProgress cache
 * representations one at a time, and getRepresentation loads any missing one on demand.
 * releaseRepresentationsNotInThisList empties the cache between levels, and lastDoc with
 * lastDocPath lets repeated loads from one file reuse a single parsed document.
 */
#region Using Statements
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Linq;
using ProjAlpha.Factories;
#endregion

namespace ProjAlpha
{
    public class EntityLibrary
    {

        /// <summary>
        /// Cache of loaded representations by name. getRepresentation hands out a new
        /// EntityRepresentation built from the stored one, so callers never receive the cached
        /// instance itself.
        /// </summary>
        private Dictionary<string, EntityRepresentation> m_representationLibrary;
        /// <summary>
        /// Trimmed names read from representationsThatDoNotGetUnloaded.txt.
        /// releaseRepresentationsNotInThisList keeps these in the cache even when the level does
        /// not use them.
        /// </summary>
        private List<string> m_representationsThatShouldNotGetFreed;

        /// <summary>
        /// Maps each declared representation name to the path of the XML file that declares it.
        /// When a name appears twice, the first path recorded wins. Its count, set against the
        /// cache's count, drives needToLoadMore and loadingProgress.
        /// </summary>
        private Dictionary<string, string> m_availableRepresentations;
        


        /// <summary>
        /// Tile textures by tile name, filled while the index is read. Dictionary.Add throws if the
        /// same tile name is registered twice.
        /// </summary>
        private Dictionary<string, Texture2D> m_tileLibrary;

        


        /// <summary>
        /// Used to load tile, frame and sprite-sheet textures, to unload the sheet afterwards, and
        /// as the root for the index and keep-list files. The save paths and the sprite-sheet path
        /// use m_game.Content's root directory instead.
        /// </summary>
        private ContentManager m_contentManager;
        //the factories that can create all the different entity that you could make from this library
        private Dictionary<string, EntityFactory> m_factories;

        /// <summary>
        /// Passed to every factory. It also supplies the graphics device for textures cut from
        /// sprite sheets and the content root used when saving.
        /// </summary>
        private Game1 m_game;


        #region xmlstuff
        //hangs on to these to prevent these objects from being re-instantiated whenever an entity needs to be loaded
        //speeds up the time taken to load a level
        XDocument lastDoc;
        
        /// <summary>
        /// Path that lastDoc was parsed from. It is compared by string equality, so two different
        /// spellings of the same file count as different files.
        /// </summary>
        string lastDocPath;
        #endregion




        /// <summary>
        /// this is a library that has all the representations that this level makes use of
        /// once this object has loaded the representations the level doesn't need this
        /// </summary>
        /// <param name="manager"></param>
        public EntityLibrary(ContentManager manager, Game1 game)
        {
            this.m_contentManager = manager;
            this.m_game = game;

            m_availableRepresentations = new Dictionary<string, string>();
            m_representationLibrary = new Dictionary<string, EntityRepresentation>();
            m_representationsThatShouldNotGetFreed = new List<string>();
            m_tileLibrary = new Dictionary<string, Texture2D>();

            // Both fields must be set before these calls: every factory takes m_game, and the
            // keep-list file is found under m_contentManager.RootDirectory.
            InitializeEntityFactories();
            InitializeDoNotFreeRepAfterLevelLoadList();

            //set the xml file stuff to null
            lastDoc = null;
            lastDocPath = null;
        }
        /// <summary>
        /// Trimming stops stray spaces or carriage returns from breaking the exact IndexOf match in
        /// shouldRepresentationBeFreedIfItIsntUsed. A blank line adds an empty name.
        /// </summary>
        protected void InitializeDoNotFreeRepAfterLevelLoadList()
        {
            List<string> lines = Utils.LoadLinesFromFile(
                Path.Combine(m_contentManager.RootDirectory, "representationsThatDoNotGetUnloaded.txt"));

            foreach (string line in lines)
            {
                this.m_representationsThatShouldNotGetFreed.Add(line.Trim());
            }
        }


        /// <summary>
        /// Writes one representation as a single sequence. It uses the representation's own name
        /// and file, and saves only the collision box at index 0, so per-frame boxes beyond the
        /// first are not written; one with no box is written without one, as it was read.
        /// </summary>
        protected void SaveRep(System.Xml.XmlTextWriter writer, ProjAlpha.EntityRepresentation er)
        {
            // All values go through ToString in the current culture. LoadRepresentation maps "."
            // to the current decimal separator before parsing framerate_scale, so files written
            // with either separator read back. No not_made element is written, so a saved file
            // does not trigger another save when it is reloaded.
            writer.WriteStartElement("representation");
            writer.WriteAttributeString("name", er.GetName());
            writer.WriteElementString("zdepth", er.getZDepth().ToString());
            writer.WriteElementString("framerate_scale", er.getFramerateScale().ToString());
            writer.WriteElementString("is_meltable", er.getIsMeltable().ToString());
            writer.WriteElementString("melts_int_rep", er.getMeltsIntoRep());
            writer.WriteElementString("melts_int_beh", er.getMeltsIntoBehavior());
            // The sequence takes the representation's own name, so once the file is reloaded every
            // frame carries that name as its frame name.
            writer.WriteStartElement("sequence");
            writer.WriteElementString("name", er.GetName());
            // The file is written inside the sequence and not directly under the representation,
            // so on reload element.Element("file") is null and the frames are read through
            // loadSequencesFromTraditionalRep.
            writer.WriteElementString("file", er.GetFile());
            
            // The loader reads x and y back with Convert.ToInt32.
            writer.WriteStartElement("centerOffset");
            writer.WriteElementString("x", er.getCenterOffset().X.ToString());
            writer.WriteElementString("y", er.getCenterOffset().Y.ToString());
            writer.WriteEndElement();

            if (er.getCollisionBoxes().Count > 0)
            {
                writer.WriteStartElement("collisionRectangle");
                writer.WriteElementString("xOffset", er.GetCollisionBoxAtIndex(0).X.ToString());
                writer.WriteElementString("yOffset", er.GetCollisionBoxAtIndex(0).Y.ToString());
                writer.WriteElementString("height", er.GetCollisionBoxAtIndex(0).Height.ToString());
                writer.WriteElementString("width", er.GetCollisionBoxAtIndex(0).Width.ToString());
                writer.WriteEndElement();
            }
            // Closes sequence first and then representation, matching the two start elements
            // above.
            writer.WriteEndElement();
            writer.WriteEndElement();


            
        }

        /// <summary>
        /// Cuts at the last dot: "sprites\\hero.png" gives "sprites\\hero", and a string with no
        /// dot comes back unchanged. ".rep" gives an empty string, which SaveEntityRepresentation
        /// treats as a reason to stop.
        /// </summary>
        public string RemoveExtension(string s)
        {
            if (s.Contains(".") )
            {
                return s.Substring(0, s.LastIndexOf("."));
            }

            return s;
        }

        /// <summary>
        /// Writes the description to two .rep files: one under the content root and one five
        /// directories above it under src/Content, the source tree's, where that folder exists. It
        /// then registers er under its name, replacing any earlier entry.
        /// </summary>
        public void SaveEntityRepresentation(ProjAlpha.EntityRepresentation er)
        {
            
            // An empty path ends the call before any file is written, and the cache is not updated
            // either.
            String path = er.GetPathRelativeToContentDir();
            
            if( "" == path)
                return;

            path = RemoveExtension(path);
            if ( path.Length <= 0)
                return;


            // Example: with root "Content" and path "sprites\\hero", this gives
            // Content/../../../../../src/Content/sprites/hero.rep. Backslashes become the platform
            // separator so that Path.Combine builds a valid path.
            string win8Path = Path.Combine(m_game.Content.RootDirectory,
                "..", "..", "..", "..", "..", "src", "Content",
                path.Replace('\\', Path.DirectorySeparatorChar) +
                ".rep");

            string win7Path = Path.Combine(m_game.Content.RootDirectory,
                path.Replace('\\', Path.DirectorySeparatorChar) +
                ".rep");

            // The content-root copy is written first, then the source-tree copy.
            string[] paths = new string[] { win7Path,
                                            win8Path };

            System.Xml.XmlTextWriter writer;
            foreach (string p in paths)
            {
                // A target whose directory does not exist is skipped without error, so zero, one
                // or two files may be written.
                if (!Directory.Exists(Path.GetDirectoryName(p)))
                {
                    continue;
                }
                // Creating the writer on a path overwrites any existing file there.
                writer = new System.Xml.XmlTextWriter(p, null);
                try
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    // The root element wraps a single representation. The loaders search with
                    // Descendants("representation"), so this shape reads back.
                    writer.WriteStartElement("representations");
                    SaveRep(writer, er);
                    writer.WriteFullEndElement();
                }
                finally
                {
                    // The finally block closes the file handle even if writing throws partway
                    // through.
                    writer.Close();
                }
            }
            // Removing first and then adding replaces an existing entry; calling Add alone would
            // throw on a duplicate key. The entry is a copy made while er has no draw list, since
            // a copy of a drawn representation takes its place in that list.
            RepresentationManager manager = er.getMyManager();
            er.setManager(null);
            m_representationLibrary.Remove(er.GetName());
            m_representationLibrary.Add(er.GetName(), new EntityRepresentation(er));
            er.setManager(manager);
        }


        /// <summary>
        /// Gets the name of the type for the entity
        /// </summary>
        /// <param name="e"></param>
        /// <returns>the name of the type</returns>
        public string GetEntityType(Entity e)
        {
            // Every cast is done up front, then the checks run in a fixed order and the first
            // match wins. If one of these types derives from another, the earlier check decides
            // the name.
            PlayerEntity pe = e as PlayerEntity;
            FollowEntity fe = e as FollowEntity;
            FleeEntity fle = e as FleeEntity;
            BlockEntity be = e as BlockEntity;
            BadBlockEntity bbe = e as BadBlockEntity;
            GoalEntity ge = e as GoalEntity;
            LevelChangerEntity lve = e as LevelChangerEntity;
            ConveyorEntity ce = e as ConveyorEntity;
            EmptyBlockEntity ebe = e as EmptyBlockEntity;
            DoorEntity de = e as DoorEntity;
            TriggerEntity tre = e as TriggerEntity;
            TurretEntity tue = e as TurretEntity;
            PathEntity pathe = e as PathEntity;
            PowerUnlockerEntity pwe = e as PowerUnlockerEntity;
            PowerLocker pl = e as PowerLocker;

            // Doors and triggers are tested before the player check.
            if (de != null)
            {
                return "door";
            }
            if (tre != null)
            {
                return "trigger";
            }
            
            if (pe != null)
            {
                // A PlayerType value that matches no case returns null, the same as an entity type
                // that matches nothing.
                PlayerType pt = pe.GetPlayerType();
                switch (pt)
                {
                    case PlayerType.Single:
                        return "single_player";
                    case PlayerType.First:

                        return "player_one";
                    case PlayerType.Second:

                        return "player_two";
                    default:
                        return null;
                }
            }
            if (pwe != null)
            {
                return "power_entity";

            }
            if (ebe != null)
            {
                return "empty_block";

            }
            if (tue != null)
            {
                return "follow_turret";
            }
            if (fe != null)
            {

                // Follow and flee entities each split on isDangerous into an enemy name or an ally
                // name.
                if (fe.isDangerous())
                {
                    return "follow_enemy";
                }
                return "follow_ally";
            }
            if (fle != null)
            {

                if (fle.isDangerous())
                {
                    return "flee_enemy";
                }
                return "flee_ally";
            }
            if (be != null)
            {
                return "normal_block";

            }
            if (bbe != null)
            {

                return "bad_block";
            }
            if (ge != null)
            {

                return "goal_block";
            }
            if (lve != null)
            {

                return "teleporter_block";
            }
            if (ce != null)
            {

                return "conveyor_block";
            }
            if (pathe != null)
            {
                return "path_entity";
            }
            if ( pl != null)
            {
                return "locker_entity";
            }
            // This is the only type tested with `is` rather than a prior `as` cast.
            if (e is HoverBlock)
            {
                return "hover_block";
            }

            // A null e also ends here, because every `as` cast yields null and `null is
            // HoverBlock` is false.
            return null;
        }
        /// <summary>
        /// adds a factory that will create a specific type of entity to the library
        /// </summary>
        /// <param name="ef"></param>
        protected void AddFactory(EntityFactory ef )
        {
            // Keyed by the factory's own GetTypeName. Dictionary.Add throws if two factories
            // report the same name, which would make the constructor fail. m_factories must
            // already exist.
            m_factories.Add(ef.GetTypeName(), ef);
        }

        public bool needToLoadMore()
        {
            // Compares counts only, not which names are present.
            if(m_availableRepresentations.Count > m_representationLibrary.Count )
                return true;

            return false;
        }

        public void loadAnotherRep()
        {
            // Loads the first declared name that is not yet cached, then returns, so each call
            // caches at most one more entry. Dictionary key order decides which one comes next.
            // Passing key as repName limits the load to that single representation.
            foreach (string key in m_availableRepresentations.Keys)
            {
                if( m_representationLibrary.ContainsKey(key) == false)
                {
                    LoadRepresentation(m_availableRepresentations[key]  , key );
                    return;
                }

            }           
            
        }


        public double loadingProgress()
        {
            // Example: 30 cached out of 120 declared gives 0.25. With nothing declared, double
            // division of 0 by 0 yields NaN rather than throwing.
            return Convert.ToDouble(m_representationLibrary.Count) / 
                Convert.ToDouble(m_availableRepresentations.Count);
            

        }
        
        /// <summary>
        /// creates a mapping from the entity's type as a string to a factory that can be invoked to create that type of entity 
        /// </summary>
        protected void InitializeEntityFactories()
        {
            // Must be created before the AddFactory calls below.
            m_factories = new Dictionary<string, EntityFactory>();

            
            // Each factory receives the game object. Lookup is by name, so the order of
            // registration does not matter.
            AddFactory(new SinglePlayerFactory(m_game));
            AddFactory(new MultiplayerPlayerOneFactory(m_game));
            AddFactory(new MultiplayerPlayerTwoFactory(m_game));
            AddFactory(new FleeAllyFactory(m_game));
            AddFactory(new FleeEnemyFactory(m_game));
            AddFactory(new FollowEnemyFactory(m_game));
            AddFactory(new FollowAllyFactory(m_game));
            AddFactory(new FollowTurretFactory(m_game));
            AddFactory(new PathEntityFactory(m_game));
            AddFactory(new BadBlockFactory(m_game));
            AddFactory(new NormalBlockFactory(m_game));
            AddFactory(new EmptyBlockFactory(m_game));
            AddFactory(new GoalBlockFactory(m_game));
            AddFactory(new TeleporterBlockFactory(this.m_game));
            AddFactory(new ConveyorBlockFactory(this.m_game));
            AddFactory(new PowerUnlockerFactory(this.m_game));
            AddFactory(new PowerLockerFactory(m_game));
            AddFactory(new HoverBlockFactory(m_game));
            AddFactory(new DoorFactory(m_game));
            AddFactory(new TriggerFactory(m_game));
        }
        

        
        public List<string> GetListOfPossibleEntities()
        {
            // Returns a new list, so a caller that changes it does not touch the factory table.
            List<string> lst = new List<string>();

            foreach (string str in m_factories.Keys)
            {
                lst.Add(str);
            }

            return lst;

        }

        public List<string> GetListOfPossibleRepresentations()
        {
            // A new list of every declared name, whether cached or not.
            List<string> list = new List<string>();
            foreach (string s in m_availableRepresentations.Keys)
            {
                list.Add(s);
            }

            return list;
        }
   

        /// <summary>
        /// Creates an entity with the given type and name by invoking the factory registered for that type name
        /// </summary>
        /// <param name="argsIn"></param>
        /// <param name="typeName"></param>
        /// <param name="eName"></param>
        /// <returns></returns>
        public Entity CreateEntityType(FactoryArgsIn argsIn,  string typeName, string eName)
        {
            // An unknown type name returns null without calling any factory. The entity name and
            // the arguments go straight to the factory's Create.
            if (m_factories.Keys.Contains(typeName))
            {
                return m_factories[typeName].Create(eName, argsIn);
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// This loads all the crap that we need to load
        /// </summary>
        public void LoadRepresentationsFromOneFile()
        {
            // Only name-to-file entries are recorded here, and no representation textures are
            // loaded. Every name maps to this one file, so later LoadRepresentation calls reuse
            // the parsed document held in lastDoc.
            string file = Path.Combine(this.m_contentManager.RootDirectory, "representations.rcn");
            XDocument doc =  XDocument.Load(file);
            foreach( XElement element in doc.Descendants("representation"))
            {
                string name = (string)element.Attribute("name");
                // A repeated name keeps its first entry.
                if ( !m_availableRepresentations.ContainsKey( name ))
                {
                    m_availableRepresentations.Add(name, file);

                }

            }
            

            foreach ( XElement element in doc.Descendants("tile"))
            {
                // The file value is used as the asset name exactly as written, with no extension
                // stripped.
                Texture2D tex = m_contentManager.Load<Texture2D>(element.Element("file").Value);
                // A second call would throw here, because the tile names are already present.
                m_tileLibrary.Add(element.Attribute("name").Value, tex);
            }
        }

        

        /// <summary>
        /// Builds the same name index as LoadRepresentationsFromOneFile, but from several XML files
        /// listed in replist.txt. Their paths are resolved against a "Content" folder relative to
        /// the working directory, not the content manager's root.
        /// </summary>
        protected void LoadRepresentationsFromReplist()
        {
            Dictionary<int, string> pathDict = new Dictionary<int, string>();
            List<string> lines = Utils.LoadLinesFromFile(
                Path.Combine(m_contentManager.RootDirectory, "replist.txt"));

            
            foreach (string stringLine in lines)
            {

                string line = stringLine.Trim();
                if (line.Length > 0)
                {
                    // Blank lines are skipped. Keys run 0, 1, 2 and so on in file order, and each
                    // path is put under the Content folder.
                    pathDict[pathDict.Count] = Path.Combine("Content", line);
                }
            }

            // Files are processed in key order. A name declared in more than one file keeps the
            // path of the first file that declared it.
            foreach(int key in pathDict.Keys)
            {
                // Each listed file is parsed here directly, without going through lastDoc.
                XDocument doc = XDocument.Load(pathDict[key]);
                foreach (XElement element in doc.Descendants("representation"))
                {
                    string name = (string)element.Attribute("name");
                    if (!m_availableRepresentations.ContainsKey(name))
                    {
                        m_availableRepresentations.Add(name,  pathDict[key]);
                        
                    }

                }
                

                // A tile name repeated in any listed file makes Add throw.
                foreach (XElement element in doc.Descendants("tile"))
                {
                    Texture2D tex = m_contentManager.Load<Texture2D>(element.Element("file").Value);
                    m_tileLibrary.Add(element.Attribute("name").Value, tex);
                }
            }



        }


        public void LoadRepresentations()
        {
           
            // Fills the index only from representations.rcn.
            LoadRepresentationsFromOneFile();
            Console.WriteLine("Done Loading");
            
        }

        /// <summary>
        /// Returns null for a name that was never declared.
        /// </summary>
        public string getPathFor(string repName)
        {
            if (m_availableRepresentations.ContainsKey(repName))
            {
                return m_availableRepresentations[repName];
            }

            return null;
        }

        /// <summary>
        /// True only for names that are currently in the cache.
        /// </summary>
        public bool hasLoaded(string repName)
        {
            if (m_representationLibrary.ContainsKey(repName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads a representation from an XML file
        /// </summary>
        /// <param name="path">the path to the file containing the representation, 
        /// assumes that there is a ".rep" in this so we know which path we are talking about</param>
        public void LoadRepresentation(string path)
        {
            
            // With no name given, every representation in the file is loaded and cached.
            this.LoadRepresentation(path, null);
        }

        public void LoadRepresentation(string path, string repName)
        {
            // Collects representations marked not_made; they are saved after all elements have
            // been read.
            List<EntityRepresentation> repsThatNeedToBeSaved
                = new List<EntityRepresentation>();
            XDocument doc;
            //if we have already loaded the representation don't do a new file system access
            if (lastDoc != null && lastDocPath.Equals(path))
            {

                doc = lastDoc;
            }
            else
            {
                doc = XDocument.Load(path);
                lastDoc = doc;
                lastDocPath = path;
            }
            
            
            // With repName null, every representation element is processed. Otherwise only the
            // first one whose name matches, after which the loop breaks.
            foreach (XElement element in doc.Descendants("representation"))
            {
                
                string name = (string)element.Attribute("name");
                if ( null == repName || name.Equals(repName))
                {


                    // Stays empty and is passed to the constructor as it is.
                    string targetPath = "";
                    List<Texture2D> frames = new List<Texture2D>();
                    List<string> frameNames = new List<string>();
                    Dictionary<int, Point> offsets = new Dictionary<int, Point>();
                    Dictionary<int, Rectangle> collisionBlocks = new Dictionary<int, Rectangle>();
                    // Defaults for missing elements: depth 0, frame-rate scale 1, not meltable,
                    // and empty melt targets.
                    int z = 0;
                    double fps = 1;
                    bool saveRep = false;
                    bool ismeltable = false;
                    string melts_int_beh = "";
                    string melts_int_rep = "";

                    if (name.Equals("obs_1x1_iceblock"))
                    {

                        Console.WriteLine("iceblocl");
                        
                    }
                    if (element.Element("zdepth") != null)
                    {
                        z = Convert.ToInt32(element.Element("zdepth").Value);
                    }

                    if (element.Element("framerate_scale") != null)
                    {
                        string frstr = element.Element("framerate_scale").Value;
                        frstr = frstr.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                        
                        fps =  Convert.ToDouble(frstr);
                    }
                    if (element.Element("is_meltable") != null)
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case, which matches
                        // what bool.ToString writes in SaveRep.
                        ismeltable = Convert.ToBoolean(element.Element("is_meltable").Value );
                    }
                    if (element.Element("melts_int_rep") != null)
                    {
                        melts_int_rep =  element.Element("melts_int_rep").Value;
                    }
                    if (element.Element("melts_int_beh") != null)
                    {
                        melts_int_beh =  element.Element("melts_int_beh").Value;
                    }
                    // The presence of not_made, whatever its value, causes generated boxes and
                    // offsets and a save afterwards.
                    if (element.Element("not_made") != null)
                    {
                        saveRep = true;
                    }
                    int numSequences = 0;
                    // Only a file element directly under representation selects the sprite-sheet
                    // route. Otherwise each sequence names its own frame files.
                    if (element.Element("file") == null)
                    {

                        loadSequencesFromTraditionalRep(element, ref numSequences, frames, frameNames,
                            offsets, collisionBlocks, name);

                    }
                    else
                    {
                        // The content root and the file value are joined with a backslash, and
                        // everything from the last dot on is dropped. For example, root "Content"
                        // and "sheets\\hero.png" give "Content\\sheets\\hero". The same string is
                        // used to load and to unload.
                        string spriteSheetPath = m_game.Content.RootDirectory + "\\" + element.Element("file").Value;
                        Texture2D spriteSheet = m_contentManager.Load<Texture2D>(spriteSheetPath.Substring(0,spriteSheetPath.LastIndexOf(".")));
                        loadSequencesFromSpriteSheet(spriteSheet, element, ref numSequences, frames, frameNames,
                            offsets, collisionBlocks, name);
                        // Each frame has already been copied into its own texture, so the sheet is
                        // no longer needed once the sequences are read. It is unloaded from the
                        // content manager, so a later load of it reads it afresh.
                        m_contentManager.UnloadAsset(spriteSheetPath.Substring(0,spriteSheetPath.LastIndexOf(".")));
                    }

                    if (saveRep)
                    {
                        // Overwrites any box that was read. Example: a 120×80 frame gets
                        // Rectangle(0, -80 + 60 = -20, 120, 80).
                        for (int i = 0; i < frames.Count; i++)
                        {
                            collisionBlocks[i] = new Rectangle(0, -frames[i].Height + 60,
                                frames[i].Width,
                                frames[i].Height);
                        }

                        // offsets holds one entry per frame, so this loop covers every frame.
                        for (int i = 0; i < offsets.Count; i++)
                        {

                            // Example: a 120×80 frame gets Point(120 / 2 - 30 = 30, -(80 / 2) + 30
                            // = -10).
                            offsets[i] = new Point(frames[i].Width / 2 - 30, -(frames[i].Height / 2) + 30);

                        }

                    }

                    // Boxes are only added for sequences that have a collisionRectangle (or for
                    // all frames when not_made is set), so crs can hold fewer entries than frames.
                    // For example, a 2-frame sequence without a box followed by a 3-frame sequence
                    // with one leaves crs with 3 entries.
                    List<Rectangle> crs = new List<Rectangle>();
                    foreach (Rectangle r in collisionBlocks.Values)
                    {
                        crs.Add(r);
                    }

                    List<Point> offs = new List<Point>();
                    foreach (Point p in offsets.Values)
                    {
                        offs.Add(p);
                    }

                    
                        // The path the file was read from is stored with the representation.
                        // numSequences > 1 tells the constructor whether more than one sequence
                        // was found.
                        EntityRepresentation er = new EntityRepresentation(
                        frames, frameNames, offs, 0, crs, z, name, path, targetPath, true
                        , (numSequences > 1), fps, ismeltable);
                        er.setMeltsIntoBehavior(melts_int_beh);
                        er.setMeltsIntoRep(melts_int_rep);

                    

                    if (saveRep)
                    {
                        repsThatNeedToBeSaved.Add(er);
                    }

                    
                    // Loading a name that is already cached replaces the stored entry with the
                    // newly built one.
                    if (m_representationLibrary.ContainsKey(name))
                        m_representationLibrary[name] = er;
                    else
                        m_representationLibrary.Add(name, er);

                    
                    // A named load stops after its first match. Later elements with the same name
                    // are ignored.
                    if ( null != repName)
                        break; 
                }//end if name equals repname


            }
            // The saves run after the loop. Each save also replaces the cache entry stored above
            // with a copy of the same representation.
            foreach (EntityRepresentation er in repsThatNeedToBeSaved)
            {
                SaveEntityRepresentation(er);
            }

        }

        /// <summary>
        /// Adds each sequence's frames, names, offsets and boxes to the shared lists. Keys are
        /// taken from the current count, so later sequences append after earlier ones. numSequences
        /// counts the sequences read for the caller.
        /// </summary>
        public void loadSequencesFromTraditionalRep(XElement element, ref int numSequences, List<Texture2D> frames, List<string> frameNames,
            Dictionary<int, Point> offsets, Dictionary<int, Rectangle> collisionBlocks, string name)
        {
            // Keeps each sequence's file value while the frames are loaded.
            string path = "";
            foreach (XElement ele in element.Descendants("sequence"))
            {
                
                numSequences++;
                string currFrameName = (string)ele.Element("name");
                int framesInCurrSequence = 0;
                Point centerOffset = Point.Zero;
                if (ele.Element("centerOffset") != null)
                {
                    XElement centerOffsetElement = ele.Element("centerOffset");
                    int currX = 0;
                    int currY = 0;
                    if (centerOffsetElement.Element("x") != null)
                    {
                        currX = Convert.ToInt32(centerOffsetElement.Element("x").Value);
                    }
                    if (centerOffsetElement.Element("y") != null)
                    {
                        currY = Convert.ToInt32(centerOffsetElement.Element("y").Value);
                    }
                    centerOffset = new Point(currX, currY);
                }
                // A file value that ends in a backslash names a folder of frames. Any other value
                // names a single image.
                path = (string)ele.Element("file");
                

                // Example: "anim\\walk\\" ends at its last backslash, so
                // Content/anim/walk/frames.txt is read and each line is loaded as one frame asset.
                // "anim\\walk.png" becomes a single frame.
                int lastBackslashIndex = path.LastIndexOf("\\");
                if (path.Length - 1 == lastBackslashIndex)
                {
                    List<string> lines = Utils.LoadLinesFromFile(
                        Path.Combine("Content", path.Replace('\\', Path.DirectorySeparatorChar), "frames.txt"));
                    foreach (string line in lines)
                    {
                        framesInCurrSequence++;
                        
                        frameNames.Add(currFrameName);
                        frames.Add(m_contentManager.Load<Texture2D>(line));                        
                        // Writing at offsets.Count appends the next index. Every frame in the
                        // sequence shares the same center offset.
                        offsets[offsets.Count] = centerOffset;
                    }
                }
                else
                {
                    
                    framesInCurrSequence++;
                    frameNames.Add(currFrameName);
                    // Splitting on '.' keeps the text before the first dot, so "anim\\walk.png"
                    // loads the asset "anim\\walk".
                    frames.Add(m_contentManager.Load<Texture2D>((
                        (string)ele.Element("file")).Split('.')[0]));
                    offsets[offsets.Count] = centerOffset;
                }


                #region load rect for each frame
                // When present, one box is read and repeated for every frame of this sequence,
                // appended after the boxes of earlier sequences.
                XElement colBlockElement = ele.Element("collisionRectangle");

                if (null != colBlockElement)
                {
                    
                    
                    Rectangle cr = LoadCollisionBox(colBlockElement, name);
                    for (int i = 0; i < framesInCurrSequence; i++)
                    {
                        collisionBlocks[collisionBlocks.Count] = new Rectangle(cr.X, cr.Y, cr.Width, cr.Height);
                    }

                }
                #endregion
            }


        }

        /// <summary>
        /// Each missing child element leaves its value at 0, because the cast to string yields null
        /// when the element is absent.
        /// </summary>
        protected Rectangle LoadCollisionBox(XElement collisionInfo, string name)
        {
            int xOffset = 0;
            if ((string)collisionInfo.Element("xOffset") != null)
            {
                xOffset = Convert.ToInt32(collisionInfo.Element("xOffset").Value);
            }


            int yOffset = 0;
            if ((string)collisionInfo.Element("yOffset") != null)
            {
                yOffset = Convert.ToInt32(collisionInfo.Element("yOffset").Value);
            }
            int width = 0;
            if ((string)collisionInfo.Element("width") != null)
            {
                width = Convert.ToInt32(collisionInfo.Element("width").Value);
            }
            int height = 0;
            if ((string)collisionInfo.Element("height") != null)
            {
                height = Convert.ToInt32(collisionInfo.Element("height").Value);
            }

            // For the two player representation names, the size is forced to the global override.
            // Example: a box at (5, 10) sized 40×60 with an override of 30×50 becomes (10, 20, 30,
            // 50). It keeps its horizontal center (25) and its bottom edge (70).
            if ("playerBlock" == name || "playerBlock2" == name) 
            {
                
                int diffWidth = width - (int) Singletons.Instance.Globals.Player_CollisionBoxDimensionOverride.X;
                int diffHeight = height - (int) Singletons.Instance.Globals.Player_CollisionBoxDimensionOverride.Y;
                
                diffWidth = diffWidth / 2;
                width = (int) Singletons.Instance.Globals.Player_CollisionBoxDimensionOverride.X;
                
                height = (int) Singletons.Instance.Globals.Player_CollisionBoxDimensionOverride.Y;
                xOffset = xOffset + diffWidth;
                yOffset = yOffset + diffHeight;
                
            }
            return new Rectangle(xOffset, yOffset, width, height);
        }


        /// <summary>
        /// Cuts each sequence's frames out of one sheet into separate textures. Frames run left to
        /// right from initialX and initialY and wrap to a new row past maxWidth pixels.
        /// </summary>
        public void loadSequencesFromSpriteSheet(Texture2D spriteSheet, XElement element, ref int numSequences, List<Texture2D> frames,
            List<string> frameNames,
            Dictionary<int, Point> offsets, Dictionary<int, Rectangle> collisionBlocks, string name)
        {
            int maxWidth = 4096;
            string path = "";
            foreach (XElement ele in element.Descendants("sequence"))
            {
                
                numSequences++;
                string currFrameName = (string)ele.Element("name");
                Point centerOffset = Point.Zero;
                if (ele.Element("centerOffset") != null)
                {
                    XElement centerOffsetElement = ele.Element("centerOffset");
                    int currX = 0;
                    int currY = 0;
                    if (centerOffsetElement.Element("x") != null)
                    {
                        currX = Convert.ToInt32(centerOffsetElement.Element("x").Value);
                    }
                    if (centerOffsetElement.Element("y") != null)
                    {
                        currY = Convert.ToInt32(centerOffsetElement.Element("y").Value);
                    }
                    centerOffset = new Point(currX, currY);
                }


                // These five elements must all be present; a missing one throws when its Value is
                // read.
                int currFrames = Convert.ToInt32(ele.Element("frames").Value);
                int initialX = Convert.ToInt32(ele.Element("initialX").Value);
                int initialY = Convert.ToInt32(ele.Element("initialY").Value);
                int currWidth = Convert.ToInt32(ele.Element("imageWidth").Value);
                int currHeight = Convert.ToInt32(ele.Element("imageHeight").Value);

                Rectangle sourceRectangle = new Rectangle(initialX, initialY, currWidth, currHeight);

                // Each pass makes one new texture of the frame's size and copies only the source
                // rectangle's pixels into it. The color array holds exactly width × height
                // entries, matching that rectangle.
                for (int i = 0; i < currFrames; i++)
                {
                    frameNames.Add(currFrameName);
                    offsets[offsets.Count] = centerOffset;

                    //doing stuff to get a single frame into its own texture
                    Texture2D tempFrame = new Texture2D(
                        m_game.getGraphicsDevice(), currWidth, currHeight);
                    //just a place holder so we have something to copy to
                    Color[] tempColorData = new Color[currHeight * currWidth];

                    //copying a single frame into the colordata place holder
                    //and in turn the frame texture
                    spriteSheet.GetData<Color>(
                        0, sourceRectangle, tempColorData, 0, tempColorData.Length);

                    //this puts the frame data (color data) into its own texture
                    tempFrame.SetData(tempColorData);

                    frames.Add(tempFrame);

                    //puts the source rect into place for the next frame
                    sourceRectangle.Offset(currWidth, 0);

                    //this checks if we are at the end of the width and need to go down a level
                    if (sourceRectangle.X + sourceRectangle.Width > maxWidth)
                    {
                        sourceRectangle.Offset(-sourceRectangle.X, currHeight);
                    }
                }

                // The box is repeated once per frame of this sequence, as in
                // loadSequencesFromTraditionalRep.
                XElement colBlockElement = ele.Element("collisionRectangle");

                if (null != colBlockElement)
                {
                    Rectangle cr = LoadCollisionBox(colBlockElement, name);

                    for (int i = 0; i < currFrames; i++)
                    {
                        
                        collisionBlocks[collisionBlocks.Count ] = new Rectangle(cr.X, cr.Y, cr.Width, cr.Height); 
                    }
                }
            }
        }


        /// <summary>
        /// Names currently cached, copied into a new list.
        /// </summary>
        public List<string> getKeys()
        {
            List<string> returnVal = new List<string>();

            foreach (string key in m_representationLibrary.Keys)
            {
                returnVal.Add(key);
            }

            return returnVal;
        }


        /// <summary>
        /// Decides if a representation should stay in memory or not if it isn't used
        /// </summary>
        /// <param name="key">the key of the representation to determine the yes or no value for</param>
        /// <returns>true if it should be freed, false otherwise</returns>
        public bool shouldRepresentationBeFreedIfItIsntUsed(string key)
        {

            // Exact, case-sensitive match against the trimmed lines of the keep list. Any name not
            // listed may be freed.
            return -1 == m_representationsThatShouldNotGetFreed.IndexOf(key);

        }


        /// <summary>
        /// Frees unused assets
        /// </summary>
        /// <param name="keys">a list of keys to be used on the representations to NOT FREE</param>
        public void releaseRepresentationsNotInThisList(List<string> keys)
        {
            
            // Names are collected first and removed afterwards, because removing entries from a
            // dictionary while enumerating its keys throws InvalidOperationException.
            List<string> listToReleaseThese = new List<string>();
            foreach (string key in m_representationLibrary.Keys )
            {
                if (-1 == keys.IndexOf(key)  && shouldRepresentationBeFreedIfItIsntUsed(key))
                {
                    listToReleaseThese.Add( key );
                }
            }
            foreach (string key in listToReleaseThese)
            {
                // Only the cache entry is dropped. The name stays in m_availableRepresentations,
                // so needToLoadMore turns true again and getRepresentation reloads it when asked.
                m_representationLibrary.Remove(key);
            }

        }
        


        /// <summary>
        /// Gets the representation of the given key
        /// </summary>
        /// <param name="representationKey"></param>
        /// <returns>the representation, null if it doesn't exist</returns>
        public EntityRepresentation getRepresentation(string representationKey)
        {
            // A name missing from the index returns null even if it is cached, for example one
            // that was added only through SaveEntityRepresentation.
            if (m_availableRepresentations.ContainsKey(representationKey))
            {
                
                if (m_representationLibrary.ContainsKey(representationKey))
                {
                    // Each call returns a new representation built from the cached one.
                    return new EntityRepresentation(m_representationLibrary[representationKey]);
                }
                else
                {
                    // The single-argument load reads every representation in that file, not only
                    // the one requested, and replaces their cached entries with freshly built
                    // ones.
                    LoadRepresentation(m_availableRepresentations[representationKey]);
                    return new EntityRepresentation(m_representationLibrary[representationKey]);
                }
            }
            
            return null;
        }


        public Texture2D getTile(string tilename)
        {
            try
            {
                // An unknown or null tile name throws inside the indexer; the exception is caught,
                // and null is returned.
                return m_tileLibrary[tilename];
            }
            catch (Exception)
            {

            }

            return null;
        }

    }
}
