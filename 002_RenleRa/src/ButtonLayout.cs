/*
 * Holds a grid of labelled GUI items in rows, draws them with immediate-mode GUI inside a fixed
 * size, and answers cursor-navigation and focus queries. It keeps two parallel row lists: items
 * holds only buttons and drives navigation, confirm and focus, while itemsRender holds buttons and
 * boxes and drives drawing. AddRow must be called before any AddButton or AddBox, because adding
 * always targets the last row. Render gives each button a control name, and HighlightIndex focuses
 * a button by that same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonLayout {
	private Vector2 _size;
	private Vector2 _margin;

	/// <summary>
	/// Navigable rows hold buttons only, so a box is never a cursor position.
	/// </summary>
	private List<List<GUIItem>> items = new List<List<GUIItem>>();
	/// <summary>
	/// Drawn rows hold both buttons and boxes, in the order they were added.
	/// </summary>
	private List<List<GUIItem>> itemsRender = new List<List<GUIItem>>();

	public enum Navigation : int {
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3
	}

	public class GUIItem {
		public GUIContent guiContent;
		public Action action;
		public string customControlName;

		public GUIItem(string name, Action action) : this(name, null, action) {
		}

		public GUIItem(string name, string customControlName, Action action) {
			this.guiContent = new GUIContent(name);
			this.action = action;
			this.customControlName = customControlName;
		}
	}

	public class GUIButtonItem : GUIItem {
		public GUIButtonItem(string name, Action action) : base(name, action) {
		}

		public GUIButtonItem(string name, string customControlName, Action action) : base(name, customControlName, action) {
		}
	}

	public class GUIBoxItem : GUIItem {
		public GUIBoxItem(string name, Texture image, Action action) : base(name, action) {
			this.guiContent = new GUIContent(name, image);
		}
	}
	
	public Vector2 size {
		get {
			return _size;
		}
		set {
			_size = value;
		}
    }

    public Vector2 margin {
		get {
			return _margin;
		}
		set {
			_margin = value;
		}
	}

	public ButtonLayout(Vector2 size, Vector2 margin) {
		this.size = size;
		this.margin = margin;
	}
	
	/// <summary>
	/// A new navigable row opens only when the last one already holds a button, but itemsRender
	/// gains a row on every call. Example: AddRow, AddBox, AddRow, AddButton gives two drawn rows
	/// but one navigable row, with the button at navigable row 0.
	/// </summary>
	public void AddRow() {
		if(items.Count > 0) {
			if(items[items.Count - 1].Count > 0) {
				items.Add(new List<GUIItem>());
			}
		} else {
			items.Add(new List<GUIItem>());
		}

		itemsRender.Add(new List<GUIItem>());
	}
	
	public void AddButton(string name, Action action) {
		AddButton(name, null, action);
	}
	
	public void AddButton(string name, string customControlName, Action action) {
		// Each list gets its own instance, and both lines throw if AddRow was never called.
		items[items.Count - 1].Add(new GUIButtonItem(name, customControlName, action));
		itemsRender[itemsRender.Count - 1].Add(new GUIButtonItem(name, customControlName, action));
	}
	
	public void AddBox(string name) {
		AddBox(name, null);
	}

	public void AddBox(string name, Texture image) {
		itemsRender[itemsRender.Count - 1].Add(new GUIBoxItem(name, image, null));
	}
	
	public IList<GUIItem> GetGUIItems(int row) {
		return items[row];
	}

	/// <summary>
	/// An empty navigable row gives null instead of being indexed, but a row or column out of range
	/// still throws.
	/// </summary>
	public GUIItem GetGUIItem(int row, int column) {
		IList<GUIItem> rows = GetGUIItems(row);

		if(rows.Count > 0) {
			return rows[column];
		}

		return null;
	}
	
	public int NumberOfRows() {
		return items.Count;
	}
	
	public int NumberOfColumns(int row) {
		return items[row].Count;
	}

	public void Render() {
		// Rows share the height left after the gaps between them. Example: size.y 300, margin.y 10
		// and three rows give (300 - 20) / 3 ≈ 93.3 per row, placed at y 0, 103.3 and 206.7.
		float rowHeight = (size.y - margin.y * (itemsRender.Count - 1)) / itemsRender.Count;
		float columnWidth;

		float currentY = 0;

		foreach(List<GUIItem> rows in itemsRender) {
			// Width is split per row, so rows with different item counts get different column
			// widths.
			columnWidth = (size.x - margin.x * (rows.Count - 1)) / rows.Count;

			float currentX = 0;

			// Only items whose exact runtime type is GUIButtonItem or GUIBoxItem are drawn; a
			// subclass of either fails both tests but still advances currentX.
			foreach(GUIItem item in rows) {
				// draw item
				if(item.GetType() == typeof(GUIButtonItem)) {
					// HighlightIndex picks the name the same way, custom name first and text
					// otherwise, so the focus lands on this button.
					if(item.customControlName != null) {
						GUI.SetNextControlName(item.customControlName);
					} else {
						GUI.SetNextControlName(item.guiContent.text);
					}

					// Only the text is passed, so a button shows no image; the returned click flag
					// is not read, and actions run only when a caller invokes them.
					GUI.Button(GUIUtilities.ResizedRect(currentX, currentY, columnWidth, rowHeight), item.guiContent.text);
				} else if(item.GetType() == typeof(GUIBoxItem)) {
					GUI.Box(GUIUtilities.ResizedRect(currentX, currentY, columnWidth, rowHeight), item.guiContent);
				}

				currentX += columnWidth + margin.x;
			}

			currentY += rowHeight + margin.y;
		}
	}
	
	/// <summary>
	/// Moves the cursor one step, stopping at the edges instead of wrapping. Up and Down clamp the
	/// column to the last index of the target row; for example, going up from row 1 column 3 to a
	/// row of two buttons lands on column 1. Any value other than Up, Down or Left is handled as
	/// Right.
	/// </summary>
	public void IndexAfterNavigation(Navigation navigation, int currentRowIndex, int currentColumnIndex, out int newRowIndex, out int newColumnIndex) {
		if(navigation == Navigation.Up) {
			if(currentRowIndex == 0) {
				newRowIndex = currentRowIndex;
				newColumnIndex = currentColumnIndex;
			} else {
				newRowIndex = currentRowIndex - 1;

				int numberOfColumns = NumberOfColumns(newRowIndex);

				if(numberOfColumns - 1 < currentColumnIndex) {
					newColumnIndex = numberOfColumns - 1;
				} else {
					newColumnIndex = currentColumnIndex;
				}
			}
		} else if(navigation == Navigation.Down) {
			if(currentRowIndex == NumberOfRows() - 1) {
				newRowIndex = currentRowIndex;
				newColumnIndex = currentColumnIndex;
			} else {
				newRowIndex = currentRowIndex + 1;

				int numberOfColumns = NumberOfColumns(newRowIndex);

				if(numberOfColumns - 1 < currentColumnIndex) {
					newColumnIndex = numberOfColumns - 1;
				} else {
					newColumnIndex = currentColumnIndex;
				}
			}
		} else if(navigation == Navigation.Left) {
			newRowIndex = currentRowIndex;

			if(currentColumnIndex == 0) {
				newColumnIndex = currentColumnIndex;
			} else {
				newColumnIndex = currentColumnIndex - 1;
			}
		} else {
			newRowIndex = currentRowIndex;

			if(currentColumnIndex == NumberOfColumns(newRowIndex) - 1) {
				newColumnIndex = currentColumnIndex;
			} else {
				newColumnIndex = currentColumnIndex + 1;
			}
		}
	}

	public void HighlightIndex(int rowIndex, int columnIndex) {
		// Does nothing when the layout or the row is empty; other out-of-range indexes throw.
		if(items.Count > 0 && items[rowIndex].Count > 0) {
			if(items[rowIndex][columnIndex].customControlName != null) {
				GUI.FocusControl(items[rowIndex][columnIndex].customControlName);
			} else {
				GUI.FocusControl(items[rowIndex][columnIndex].guiContent.text);
			}
		}
	}
}
