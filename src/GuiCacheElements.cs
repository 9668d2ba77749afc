using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace ProjAlpha
{
	//Basic window, is just a colorful box
	public class GuiCacheWindowElement : GuiCacheElement
	{
		protected Box m_box;
		protected Rectangle m_rect;

		public GuiCacheWindowElement(GuiBase el, Rectangle rect)
			: base(el)
		{
			m_rect = rect;

			m_box = new Box(rect, new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.75f));
		}

		public override Rectangle GetRect() { return m_rect; }
		public override void Draw(SpriteBatch drawSurface)
		{
			m_box.render(drawSurface.GraphicsDevice);
		}

		public override bool IsLeftClickable() { return true; }
	}

	//A dialog window (basically a window that is approperiate to put text in and can have a tail to it)
	public class GuiCacheDialogWindowElement : GuiCacheElement
	{
		protected DialogBox m_box;
		protected Rectangle m_rect;
		protected ContentManager m_contentManager;
		protected bool m_hasTail;
		protected Color m_color;

		public GuiCacheDialogWindowElement(GuiBase el, ContentManager cm, Rectangle rect, bool hasTail)
			: base(el)
		{
			// With no colour given, the shared default dialog colour is used.
			Init(cm, rect, hasTail, Singletons.Instance.Globals.DefaultDialogColor);
		}
		public GuiCacheDialogWindowElement(GuiBase el, ContentManager cm, Rectangle rect, bool hasTail, Color c)
			: base(el)
		{
			Init(cm, rect, hasTail, c);
		}

		protected void Init(ContentManager cm, Rectangle rect, bool hasTail, Color c)
		{
			m_contentManager = cm;
			m_rect = rect;
			m_box = new DialogBox(cm, rect, 16, c, hasTail);
			m_color = c;
			m_hasTail = hasTail;
		}

		public override Rectangle GetRect() { return m_rect; }
		public void SetRect(Rectangle rect)
		{
			m_rect = rect;
			// The DialogBox is rebuilt from scratch, because its geometry is fixed at
			// construction.
			Init(m_contentManager, rect, m_hasTail, m_color);
		}
		public override void Draw(SpriteBatch drawSurface)
		{
			m_box.Render(drawSurface);
		}

		public override bool IsLeftClickable() { return true; }
	}

	//Simple button element
	public class GuiCacheButtonElement : GuiCacheElement
	{
		protected DialogBox m_box;
		protected Rectangle m_rect;
		protected bool m_isMouseIn;
		private ContentManager m_cm;

		public GuiCacheButtonElement(ContentManager cm, GuiBase el, Rectangle rect)
			: base(el)
		{
			m_isMouseIn = false;
			m_rect = rect;
			m_cm = cm;
			m_box = new DialogBox(m_cm, m_rect, 4, Color.Blue, false);
			// The el argument must be a GuiButton, or the cast yields null and this call throws.
			m_box.SetIcon((el as GuiButton).GetTexture());
		}

		public override Rectangle GetRect() { return m_rect; }
		public override void Draw(SpriteBatch drawSurface)
		{
			m_box.Render(drawSurface);
		}

		public void ChangeColorTo(Color col)
		{
			m_box.SetColor(col);
		}

		public void MouseIn()
		{
			// These guards make repeated calls cheap, since the colour only changes on a
			// transition.
			if (!m_isMouseIn)
			{
				m_isMouseIn = true;
				ChangeColorTo(Color.Red);
			}
		}
		public void MouseOut()
		{
			if (m_isMouseIn)
			{
				m_isMouseIn = false;
				ChangeColorTo(Color.Blue);
			}
		}

		public override bool IsHoverable() { return true; }
		/// <summary>
		/// Hover uses green, but MouseIn uses red. Both paths reset the colour to blue on leaving.
		/// </summary>
		public override void OnMouseOver() { ChangeColorTo(Color.Green); }
		public override void OnMouseOut() { ChangeColorTo(Color.Blue); }

		public override bool IsLeftClickable() { return true; }
	}

	//Just a texture, could be an icon or something
	public class GuiCacheTexture : GuiCacheElement
	{
		protected Rectangle m_rect;
		protected Texture2D m_tex;
		public bool m_isBottomRightIcon;

		public GuiCacheTexture(GuiBase el, Rectangle rect, Texture2D tex)
			: base(el)
		{
			m_rect = rect;
			m_tex = tex;
		}

		/// <summary>
		/// This constructor creates a texture with no backing model element, so m_el is null.
		/// </summary>
		public GuiCacheTexture(Rectangle rect, Texture2D tex)
			: base(null)
		{
			m_rect = rect;
			m_tex = tex;
		}

		public override Rectangle GetRect() { return m_rect; }
		/// <summary>
		/// Only the position moves. Width and height stay as constructed.
		/// </summary>
		public void SetPos(Point pos)
		{
			m_rect.X = pos.X;
			m_rect.Y = pos.Y;
		}
		public void SetIsBottomRightIcon() { m_isBottomRightIcon = true; }
		public override void Draw(SpriteBatch drawSurface)
		{
			drawSurface.Draw(m_tex, m_rect, Color.White);
		}
	}

	//A simple checkbox that can only be clicked and is slaved to other boxes
	//(if one is clicked the others are "undone"). Duno why, need it for now.
	public class GuiCacheCheckBox : GuiCacheElement
	{
		protected DialogBox m_box;
		protected Rectangle m_rect;
		protected List<GuiCacheCheckBox> m_listenList;

		public GuiCacheCheckBox(ContentManager cm, GuiBase el, Rectangle rect)
			: base(el)
		{
			m_rect = rect;
			m_box = new DialogBox(cm, rect, 4, Color.Blue, false);

			// The initial colour mirrors the model's active state. The el argument must be a
			// GuiCheckBox.
			if ((el as GuiCheckBox).GetIsActive())
			{
				ChangeColorTo(Color.Red);
			}
		}

		public override Rectangle GetRect() { return m_rect; }
		public void SetList(List<GuiCacheCheckBox> listenList) { m_listenList = listenList; }
		public List<GuiCacheCheckBox> GetList() { return m_listenList; }

		public override void Draw(SpriteBatch drawSurface)
		{
			m_box.Render(drawSurface);
		}

		public void ChangeColorTo(Color col)
		{
			m_box.SetColor(col);
		}

		/// <summary>
		/// This makes the checkboxes radio-style. Every other box in the shared list is cleared,
		/// then this one is set. m_listenList must be set through SetList before a click, and this
		/// box is skipped if it is in its own list.
		/// </summary>
		public void OnClick()
		{
			foreach (GuiCacheCheckBox cb in m_listenList)
			{
				if (this != cb)
				{
					cb.MouseOut();
				}
			}

			ChangeColorTo(Color.Red);
			(m_el as GuiCheckBox).SetIsActive(true);
		}
		public void MouseOut()
		{
			ChangeColorTo(Color.Blue);
			(m_el as GuiCheckBox).SetIsActive(false);
		}

		public override bool IsLeftClickable() { return true; }
	}
	
	//A stupid simple element that renders text with the given font and at the
	//given position (top left corner)
	public class GuiCacheTextElement : GuiCacheElement
	{
		private Vector2 m_pos;
		private string m_text;
		private SpriteFont m_font;
		private Color m_color;

		public GuiCacheTextElement(GuiBase el, Vector2 pos, string text, SpriteFont font, Color c)
			: base(el)
		{
			m_pos = pos;
			m_text = text;
			m_font = font;
			m_color = c;
		}

		public override Rectangle GetRect()
		{
			// The rectangle is measured from the text every call, so it follows the font size
			// rather than a stored size.
			Vector2 size = m_font.MeasureString(m_text);
			return new Rectangle((int)m_pos.X, (int)m_pos.Y, (int)size.X, (int)size.Y);
		}

		public override void Draw(SpriteBatch drawSurface)
		{
			drawSurface.DrawString(m_font, m_text, m_pos, m_color);
		}
	}

	//A user text input thing. A DIALOGBOX!!!
	public class GuiCacheTextInput : GuiCacheElement
	{
		private Vector2 m_pos;
		private SpriteFont m_font;
		private Rectangle m_rect;
		private DialogBox m_box;
		private bool m_isActive;
		private int m_index;
		private VertexPositionColor[] m_points;
		private short[] m_indicies;
		private Color m_activeColor;
		private Color m_unactiveColor;

		/// <summary>
		/// Builds the two vertices and one index pair for a single line segment. Draw overwrites
		/// the X and Y values each frame.
		/// </summary>
		public void InitPointArray()
		{
			//Draw 2 simple lines
			float depth = 1.0f;

			//Init points
			m_points = new VertexPositionColor[2];
			m_points[0] = new VertexPositionColor(new Vector3(0.0f, 1.0f, depth), Color.White);
			m_points[1] = new VertexPositionColor(new Vector3(0.0f, 0.0f, depth), Color.White);

			//Init indicies
			m_indicies = new short[2];
			m_indicies[0] = 0;
			m_indicies[1] = 1;
		}

		public GuiCacheTextInput(ContentManager cm, GuiBase el, Vector2 pos, Vector2 dim, SpriteFont font)
			: base(el)
		{
			m_pos = pos;
			// Text is inset by 4 pixels horizontally and 2 pixels vertically from the box. m_rect
			// keeps the raw position.
			m_pos.X += 4;
			m_pos.Y += 2;
			m_font = font;
			m_isActive = false;
			m_rect = new Rectangle((int)pos.X, (int)pos.Y, (int)dim.X, (int)dim.Y);
			m_activeColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);
			m_unactiveColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			m_box = new DialogBox(cm, m_rect, 12, m_unactiveColor, false);
			m_index = 0;
			InitPointArray();
		}

		public override Rectangle GetRect() { return m_rect; }

		public override void Draw(SpriteBatch drawSurface)
		{
			m_box.Render(drawSurface);

			string text = (m_el as GuiTextInput).GetString();
			if (text == null)
			{
				text = "";
			}

			if (!m_isActive)
			{
				drawSurface.DrawString(m_font, text, m_pos, Color.White);
			}
			else
			{
				//Draw the cursor
				string before = text.Substring(0, m_index);
				// m_index must lie between 0 and text.Length here, or Substring throws. SetActive
				// and the key handlers keep it in that range. A string changed elsewhere can break
				// that.
				string after = text.Substring(m_index);

				Vector2 size = m_font.MeasureString(before);
				// The rest of the text is drawn 2 pixels right of the measured prefix to leave
				// room for the cursor.
				Vector2 cursorPos = new Vector2(m_pos.X + size.X + 2, m_pos.Y);

				drawSurface.DrawString(m_font, before, m_pos, Color.White);
				drawSurface.DrawString(m_font, after, cursorPos, Color.White);
				drawSurface.DrawString(m_font, "|", cursorPos, Color.Green);

				// The line primitive goes from the cursor's top to the prefix's measured height.
				// An empty prefix may measure zero height.
				m_points[0].Position.X = cursorPos.X;
				m_points[0].Position.Y = cursorPos.Y;
				m_points[1].Position.X = cursorPos.X;
				m_points[1].Position.Y = cursorPos.Y + size.Y;
				drawSurface.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(PrimitiveType.LineList, m_points, 0, m_points.Length, m_indicies, 0, 1);
			}
		}

		public void SetActive()
		{
			m_isActive = true;
			// Activation puts the cursor at the end of the current text. A null string throws
			// here, unlike in Draw.
			m_index = (m_el as GuiTextInput).GetString().Length;
			m_box.SetColor(m_activeColor);
		}

		public void SetUnactive()
		{
			m_isActive = false;
			m_box.SetColor(m_unactiveColor);
		}

		public void OnKeyDown(Keys k, KeyboardState state)
		{
			GuiTextInput ti = m_el as GuiTextInput;
			string str = ti.GetString();
			string prevStr = ti.GetString();

			//Send all letters/numbers
			if (Keys.Back == k)
			{
				if (state.IsKeyDown(Keys.LeftControl) || state.IsKeyDown(Keys.RightControl))
				{
					//Remove everything before index
					str = str.Substring(m_index);
					// Ctrl+Backspace keeps only the text after the cursor, so the cursor ends up
					// at the start.
					m_index = 0;
				}
				else
				{
					//Remove one letter before index, if we can
					int rmIndex = m_index - 1;
					if (rmIndex >= 0)
					{
						try
						{
							// Cutting one character at rmIndex, e.g. "abc" with the cursor at 2
							// gives "ac". The catch swallows an index past the string's end.
							str = str.Substring(0, rmIndex) + str.Substring(rmIndex + 1);
						}
						catch (Exception e) { }
					}

					// The step back runs even when nothing was removed, and the clamp keeps the
					// cursor at 0 when it is already at the start.
					--m_index;
					if (m_index < 0)
					{
						m_index = 0;
					}
				}
			}
			else if (Keys.Left == k)
			{
				--m_index;
				if (m_index < 0) { m_index = 0; }
			}
			else if (Keys.Right == k)
			{
				++m_index;
				if (m_index > str.Length) { m_index = str.Length; }
			}
			else if (Keys.Home == k)
			{
				m_index = 0;
			}
			else if (Keys.End == k)
			{
				m_index = str.Length;
			}
			else if (Keys.Delete == k)
			{
				int delIndex = m_index;
				try
				{
					if (state.IsKeyDown(Keys.LeftControl) || state.IsKeyDown(Keys.RightControl))
					{
						//Remove everything after index
						str = str.Substring(0, delIndex);
					}
					else
					{
						//Remove one letter after the index, if we can
						str = str.Substring(0, delIndex) + str.Substring(delIndex + 1);
					}
				}
				catch (Exception e) { }
			}
			else if (	Keys.LeftControl != k && Keys.RightControl != k &&		//Get rid of special chars
						Keys.LeftShift != k && Keys.RightShift != k &&
						Keys.LeftWindows != k)
			{
				//Normal chars!!!! Fuck you Xna... whyyyyy must you be so complicated? :(
				if (Keys.D0 == k) { str += "0"; }
				else if (Keys.D1 == k) { str += "1"; }
				else if (Keys.D2 == k) { str += "2"; }
				else if (Keys.D3 == k) { str += "3"; }
				else if (Keys.D4 == k) { str += "4"; }
				else if (Keys.D5 == k) { str += "5"; }
				else if (Keys.D6 == k) { str += "6"; }
				else if (Keys.D7 == k) { str += "7"; }
				else if (Keys.D8 == k) { str += "8"; }
				else if (Keys.D9 == k) { str += "9"; }
				else if (Keys.Enter == k) { ti.OnEnter(); }
				else if (Keys.OemMinus == k)
				{
					//Dash!
					if (state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift))
					{
						str += "_";
					}
					else
					{
						str += "-";
					}
				}
				else if (Keys.OemPlus == k) { str += "+"; }
				else if (Keys.Space == k) { str += " "; }
				else if (Keys.OemPeriod == k) { str += "."; }
				else if (Keys.A <= k && k <= Keys.Z)
				{
					// A letter key's enum name is its letter, lower-cased; other keys type
					// nothing.
					string kStr = k.ToString().ToLower();
					if (state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift))
					{
						kStr = kStr.ToUpper(); //All characters are uppercase so shift check is needed
					}
					str += kStr;
				}
				// The typed text goes in at the cursor rather than at the end.
				str = prevStr.Insert(m_index, str.Substring(prevStr.Length));
			}

			// Growth is added to the cursor while shrinkage is left alone, so typing moves the
			// cursor past the new text and Backspace handles its own step. A single-key Delete
			// leaves the length one shorter and the cursor stays put.
			int diff = str.Length - prevStr.Length;
			if (diff >= 0)
			{
				m_index += diff;
			}
			ti.SetString(str);
		}

		public override bool IsLeftClickable() { return true; }
	}
}
