/*
 * Finds level files on disk and loads each level the first time it is asked for. findLevels must
 * run first: it replaces the dictionary with one Level per .lvl file in the content root's levels
 * folder, keyed by file name. Until then getLevel finds nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using System;
using System.Collections.Generic;
using System.IO;

namespace ProjAlpha
{
    public class LevelLibrary
    {
        private Dictionary<string, Level> library;
        private EntityLibrary eLibrary;
        private ContentManager Content;
        Game1 m_game;

        public LevelLibrary(ContentManager manager, EntityLibrary library, Game1 game)
        {
            m_game = game;
            Content = manager;
            eLibrary = library;
            this.library = new Dictionary<string, Level>();
        }

        public void findLevels()
        {
            // Directory.GetFiles returns paths that include the content root, which the key
            // extraction below strips off.
            string[] names = Directory.GetFiles(Path.Combine(Content.RootDirectory, "levels"), "*.lvl");
            library = new Dictionary<string, Level>();
            Level toSet;
            foreach (string name in names)
            {
                toSet = new Level(m_game, name);
                // Key is the file name without path or the four-character .lvl extension, so a
                // level at levels/intro.lvl gets the key intro; duplicate names throw.
                library.Add(name.Substring(name.LastIndexOf(Path.DirectorySeparatorChar) + 1, name.Length - (name.LastIndexOf(Path.DirectorySeparatorChar) + 5)), toSet);
            }
        }

        /// <summary>
        /// An unknown key gives null. A known level is loaded on the first request with the given
        /// flags. Once isLoaded reports true, later requests return it without loading again,
        /// whatever flags they pass.
        /// </summary>
        public Level getLevel(string key, bool loadEntities, bool loadScenes)
        {
            if (library.ContainsKey(key))
            {
                if (library[key].isLoaded())
                {
                    return library[key];
                }
                else
                {
                    library[key].loadTheLevel(eLibrary, loadEntities, loadScenes);
                }
                return library[key];
            }
            else
            {
                return null;
            }
        }
    }
}
