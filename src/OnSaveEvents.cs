/*
 * Binds editor fields to the objects they edit: each class captures its target in the constructor,
 * and OnSave receives the edited text and writes it into that target, parsing integers, floats,
 * doubles or booleans where the setter needs them. Several classes also keep the Game1 instance so
 * they can report bad input through SetDialogText and leave the target unchanged, while others let
 * parse exceptions reach the caller. Targets are entities, their representations, levels, level
 * changers and behaviors, and some handlers ignore the text entirely and trigger a whole action,
 * such as saving the level or committing a representation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ProjAlpha
{
    class OnSaveEntityNameEvent : OnSaveEvent
    {
        Entity m_entity;

        public OnSaveEntityNameEvent(Entity e)
        {
            m_entity = e;
        }

        public override void OnSave(string value)
        {
            // The text is stored as given, with no trimming or check, so an empty string becomes
            // the entity's name.
            m_entity.name = value;
        }
    }

    class OnSaveEntityAnimationEvent : OnSaveEvent
    {
        Entity m_entity;

        public OnSaveEntityAnimationEvent(Entity e)
        {
            m_entity = e;
        }

        /// <summary>
        /// animate the entity.
        /// </summary>
        public override void OnSave(string value)
        {
            // getRepresentation() is called at save time, not at construction, so the animation
            // changes on whichever representation the entity holds when the field is saved.
            m_entity.getRepresentation().changeAnimation(value);
        }
    }


    class OnSaveLevelNameEvent : OnSaveEvent
    {
        Level m_level;

        public OnSaveLevelNameEvent(Level l)
        {
            m_level = l;
        }

        public override void OnSave( string value )
        {
            m_level.SetName(value);
        }
    }

    class OnSaveLevelDisplayNameEvent : OnSaveEvent
    {
        Level m_level;

        public OnSaveLevelDisplayNameEvent(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetDisplayName(value);
        }
    }

    class OnSaveLevelNumToSaveEvent : OnSaveEvent
    {
        Level m_level;

        public OnSaveLevelNumToSaveEvent(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            // Int32.Parse throws FormatException for text such as "abc" or "", OverflowException
            // above 2147483647 and ArgumentNullException on null; nothing here catches these, so
            // they reach the caller and no value is set.
            m_level.SetNumToRescue( Int32.Parse(value) );
        }
    }

    class OnSaveTileName : OnSaveEvent
    {
        Level m_level;

        public OnSaveTileName(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetAndLoadTileName(value);
        }
    }

    class OnSaveMusicCue : OnSaveEvent
    {
        Level m_level;

        public OnSaveMusicCue(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetMusicCue(value);
        }
    }

    class OnSaveCutScene : OnSaveEvent
    {
        Level m_level;

        public OnSaveCutScene(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetBeatLevelScreenPath(value);
        }
    }

    class OnSaveOpenScene : OnSaveEvent
    {
        Level m_level;

        public OnSaveOpenScene(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetOpenSceneScreenPath(value);
        }
    }

    class OnSaveLevelRootEvent : OnSaveEvent
    {
        Level m_level;

        public OnSaveLevelRootEvent(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetRootLevelName(value);
        }
    }

    class OnSaveLevelWorldNum : OnSaveEvent
    {
        Level m_level;

        public OnSaveLevelWorldNum(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            // Convert.ToInt32 turns null into 0 but still throws FormatException on "" or
            // non-numeric text, which is not caught here.
            m_level.SetWorldNum( Convert.ToInt32(value) );
        }
    }

    class OnSaveScrollDir : OnSaveEvent
    {
        Level m_level;

        public OnSaveScrollDir(Level l)
        {
            m_level = l;
        }

        public override void OnSave(string value)
        {
            m_level.SetScrollDir(value);
        }
    }

    class OnSaveLevelEvent : OnSaveEvent
    {
        Game1 m_game;

        public OnSaveLevelEvent( Game1 g )
        {
            m_game = g;
        }

        public override void OnSave(string value)
        {
            // The edited text is ignored; saving this field triggers a save of the whole level
            // through the game.
            m_game.saveLevel();
        }
    }

    class OnSaveLevelChangerEntityDestination : OnSaveEvent
    {
        LevelChangerEntity m_entity;

        public OnSaveLevelChangerEntityDestination( LevelChangerEntity e )
        {
            m_entity = e;
        }

        public override void OnSave(string value)
        {
            m_entity.SetLevelDestination(value);
        }
    }

    class OnSaveLevelChangerEntityDestinationDisplay : OnSaveEvent
    {
        LevelChangerEntity m_entity;

        public OnSaveLevelChangerEntityDestinationDisplay(LevelChangerEntity e)
        {
            m_entity = e;
        }

        public override void OnSave(string value)
        {
            m_entity.SetLevelDestinationDisplayName(value);
        }
    }

    class OnSaveLevelChangerRequiredNum : OnSaveEvent
    {
        LevelChangerEntity m_entity;

        public OnSaveLevelChangerRequiredNum(LevelChangerEntity e)
        {
            m_entity = e;
        }

        public override void OnSave(string value)
        {
            // Parsed the same way as the world number: null becomes 0, and bad text throws before
            // the property is assigned.
            m_entity.RequiredCompleted = (Convert.ToInt32(value));
        }
    }

    class OnSaveLevelChangerRequiredWorld : OnSaveEvent
    {
        LevelChangerEntity m_entity;

        public OnSaveLevelChangerRequiredWorld(LevelChangerEntity e)
        {
            m_entity = e;
        }

        public override void OnSave(string value)
        {
            m_entity.RequiredWorld = (Convert.ToInt32(value));
        }
    }

    class OnSaveCanPlayEvent : OnSaveEvent
    {
        LevelChangerEntity m_entity;

        public OnSaveCanPlayEvent(LevelChangerEntity e)
        {
            m_entity = e;
        }

        public override void OnSave(string value)
        {
            // Convert.ToBoolean accepts "true" or "false" in any letter case with surrounding
            // spaces; text such as "1" or "yes" throws FormatException, and null gives false.
            m_entity.SetPlayEffect(Convert.ToBoolean(value));
        }
    }

    class OnSaveConveyorDirection : OnSaveEvent
    {
        ConveyorEntity m_entity;
        Game1 m_game;

        public OnSaveConveyorDirection(Game1 game, ConveyorEntity e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            // The text is checked first: GetDirection returning None marks it as unknown, and the
            // entity's direction is then left as it was.
            if (ConveyorEntity.ConveyorDirection.None == ConveyorEntity.GetDirection(value))
            {
                // The message lists the four accepted words, one per line, and the early return
                // skips SetDirection.
                m_game.SetDialogText("Invalid Conveyor Direction: " + value + "\n Possible values are \nup\ndown\nleft\nright" );
                return;
            }
            m_entity.SetDirection(value);
        }
    }

    class OnSaveDialog : OnSaveEvent
    {
        Entity m_entity;
        Game1 m_game;

        public OnSaveDialog(Game1 game, Entity e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            m_entity.SetDialogFilename(value);
            // The game is told only after the entity already holds the new dialog filename.
            m_game.OnDialogsHaveChanged();
        }
    }

    class OnSaveListensTo : OnSaveEvent
    {
        ListenBehavior m_entity;
        Game1 m_game;

        public OnSaveListensTo(Game1 game, ListenBehavior e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            // Only the behavior's trigger is updated; no dialog or validation happens here.
            m_entity.SetTriggerToListenTo(value);
        }
    }

    class OnSaveConveyorSpeed : OnSaveEvent
    {
        ConveyorEntity m_entity;
        Game1 m_game;

        public OnSaveConveyorSpeed(Game1 game, ConveyorEntity e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            // Any exception, including a FormatException from float.Parse, shows the dialog and
            // leaves the speed unchanged. float.Parse uses the current culture, so "1.5" may fail
            // where the decimal separator is a comma.
            try
            {
                m_entity.SetSpeed(float.Parse(value));
            }
            catch (Exception)
            {
                m_game.SetDialogText("Invalid speed - must be a valid floating point number.");
            }
        }
    }

    class OnSavePowerNum : OnSaveEvent
    {
        PowerUnlockerEntity m_entity;
        Game1 m_game;

        public OnSavePowerNum(Game1 game, PowerUnlockerEntity e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            // Uncaught conversion: bad text throws out of OnSave, and null gives power number 0.
            m_entity.setPowerNum( Convert.ToInt32(value) );
        }
    }

    class OnSavePowerLockerNum : OnSaveEvent
    {
        PowerLocker m_entity;
        Game1 m_game;

        public OnSavePowerLockerNum(Game1 game, PowerLocker e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            m_entity.setPowerNum(Convert.ToInt32(value));
        }
    }

    class OnSavePathFilename : OnSaveEvent
    {
        PathEntity m_entity;
        Game1 m_game;

        public OnSavePathFilename(Game1 game, PathEntity e)
        {
            m_entity = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            try
            {
                // Any exception thrown by SetPathFilename is turned into a dialog message rather
                // than propagating.
                m_entity.SetPathFilename(value);
            }
            catch (Exception)
            {
                m_game.SetDialogText("Invalid path - must be a valid path file.");
            }
        }
    }

    class OnSaveZDepth : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;

        public OnSaveZDepth(Game1 game, EntityRepresentation e)
        {
            m_rep = e;
            m_game = game;
        }

        public override void OnSave(string value)
        {
            try
            {
                // Parsing sits inside the try, so non-numeric depth text shows the dialog and
                // leaves the depth unchanged.
                m_rep.setZDepth(Int32.Parse(value));
            }
            catch (Exception)
            {
                m_game.SetDialogText("Invalid representation depth.");
            }
        }
    }

    class OnSaveCollisionOffsetX : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        int m_i;
        public OnSaveCollisionOffsetX(Game1 game, int index, EntityRepresentation e)
        {
            m_rep = e;
            m_game = game;
            m_i = index;
        }
        public override void OnSave(string value)
        {
            try
            {
                // Only X is replaced and Y is read back from the current offset at the same index:
                // with offset (3, 7) and text "10" the new offset is (10, 7). Exceptions from the
                // lookup or the setter are caught as well.
                m_rep.SetCenterOffset(m_i, new Point(Int32.Parse(value), m_rep.GetOffsetAtIndex(m_i).Y));
            }
            catch (Exception)
            {
                m_game.SetDialogText("Invalid OnSaveCollisionOffsetX.");
            }
        }
    }

    class OnSaveCollisionOffsetY : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        int m_i;
        public OnSaveCollisionOffsetY(Game1 game, int index, EntityRepresentation e)
        {
            m_rep = e;
            m_game = game;
            m_i = index;
        }
        public override void OnSave(string value)
        {
            try
            {
                // Only Y is replaced; X is read back from the current offset at the same index so
                // it is kept.
                m_rep.SetCenterOffset(m_i, new Point(m_rep.GetOffsetAtIndex(m_i).X, Int32.Parse(value)));
            }
            catch (Exception)
            {
                m_game.SetDialogText("Invalid collision offset Y.");
            }
        }
    }

    class OnSaveCollisionRect : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        int m_i;
        /// <summary>
        /// Passed through unchanged as the first argument of SetCollisionRectangleForEverything.
        /// </summary>
        int m_whichType;
        Entity m_e;
        public OnSaveCollisionRect(Game1 game, int index, Entity entity, EntityRepresentation rep, int whichType)
        {
            m_rep = rep;
            m_game = game;
            m_i = index;
            m_whichType = whichType;
            m_e = entity;
        }
        public override void OnSave(string value)
        {
            Rectangle r = m_rep.GetCollisionBoxAtIndex(m_i);
            try
            {
                // The whole text is parsed before the setter runs, so bad input shows the dialog
                // without touching any rectangle.
                int val = Int32.Parse(value);
                m_rep.SetCollisionRectangleForEverything(m_whichType, val);
            }
            catch (Exception)
            {
                m_game.SetDialogText("Invalid collision rectangle.");
            }
        }
    }




    class OnSaveFramerateScale : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        Entity m_e;
        public OnSaveFramerateScale(Game1 game, Entity entity, EntityRepresentation rep)
        {
            m_rep = rep;
            m_game = game;
            m_e = entity;
        }
        public override void OnSave(string value)
        {
            m_rep.setFramerateScale(Convert.ToDouble(value));
        }
    }

    class OnSaveRepresentationIsMeltable : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        Entity m_e;
        public OnSaveRepresentationIsMeltable(Game1 game, Entity entity, EntityRepresentation rep)
        {
            m_rep = rep;
            m_game = game;
            m_e = entity;
        }
        public override void OnSave(string value)
        {
            // Same boolean rules as the level changer's play flag: "true" or "false" in any case,
            // null gives false.
            m_rep.setIsMeltable(Convert.ToBoolean(value));
        }
    }

    class OnSaveTurretFacingEvent : OnSaveEvent
    {
        TurretEntity m_e;
        public OnSaveTurretFacingEvent(TurretEntity e)
        {
            m_e = e;
        }
        public override void OnSave(string value)
        {
            // Null or empty text is ignored, keeping the turret's current facing.
            if (value != null && !value.Equals(""))
            {
                m_e.setFacing(value);
            }
        }
    }

    class OnSaveRepresentationMeltsIntoRep : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        Entity m_e;
        public OnSaveRepresentationMeltsIntoRep(Game1 game, Entity entity, EntityRepresentation rep)
        {
            m_rep = rep;
            m_game = game;
            m_e = entity;
        }
        public override void OnSave(string value)
        {
            // The name is passed as typed, with no check that such a representation exists.
            m_rep.setMeltsIntoRep(value);
        }
    }

    class OnSaveRepresentationMeltsIntoBehavior : OnSaveEvent
    {
        EntityRepresentation m_rep;
        Game1 m_game;
        Entity m_e;
        public OnSaveRepresentationMeltsIntoBehavior(Game1 game, Entity entity, EntityRepresentation rep)
        {
            m_rep = rep;
            m_game = game;
            m_e = entity;
        }
        public override void OnSave(string value)
        {
            m_rep.setMeltsIntoBehavior(value);
        }
    }


    class OnSaveEntityRepresentation : OnSaveEvent
    {
        Entity m_e;
        EntityRepresentation m_rep;
        Game1 m_game;
        public OnSaveEntityRepresentation(Game1 game, Entity e, EntityRepresentation er)
        {
            m_e = e;
            m_rep = er;
            m_game = game;
        }
        public override void OnSave(string value)
        {
            // The text is ignored. The entity takes the representation first, then moves to its
            // own current position, then the representation is saved to the entity library, and
            // finally the entity refreshes itself from it.
            m_e.setRepresentation(m_rep);
            m_e.moveToPosition(m_e.getPosition());
            m_game.GetEntityLibrary().SaveEntityRepresentation(m_rep);
            m_e.updateFromRepresentation();
        }
    }

    class OnSaveFlipEffect : OnSaveEvent
    {
        Entity m_entity;
        Game1 m_game;
        public OnSaveFlipEffect(Game1 game, Entity e)
        {
            m_entity = e;
            m_game = game;
        }
        public override void OnSave(string value)
        {
            // Keys are all lowercase and the text is lowercased before lookup, so
            // "FlipHorizontally" and "fliphorizontally" both match; null text throws at ToLower. A
            // combined horizontal and vertical flip cannot be set from this field.
            Dictionary<string, SpriteEffects> d = new Dictionary<string, SpriteEffects>();
            d.Add("none", SpriteEffects.None);
            d.Add("fliphorizontally", SpriteEffects.FlipHorizontally);
            d.Add("flipvertically", SpriteEffects.FlipVertically);
            if (d.ContainsKey(value.ToLower()))
            {
                m_entity.getRepresentation().SetFlipEffect(d[value.ToLower()]);
            }
            else
            {
                // The help text is built from the dictionary keys, one per line, so adding an
                // entry above also lists it here.
                string message = "Invalid flip direction.  Options are :\n";
                foreach (string s in d.Keys)
                {
                    message += s;
                    message += "\n";
                }
                m_game.SetDialogText(message);
            }
        }
    }
}
