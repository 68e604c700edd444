/*
 * Slices a strip of a given size off one side of a rectangle, shrinking the container in place and
 * returning the strip, so repeated calls carve a layout from the edges inward.
 */
using UnityEngine;

namespace CaldaLix {
	public static class RectCutter {

		public enum Quadrant {
			Top,
			Bottom,
			Left,
			Right
		}

		public static Rect Cut(ref Rect container, float size, Quadrant quadrant) {
			Rect result = container;
			if (quadrant == Quadrant.Left) {
				result.width = size;
				container.x += size;
				container.width -= size;
			} else if (quadrant == Quadrant.Right) {
				result.width = size;
				// Example: container (0, 0, 100, 50), Right, size 20 gives the strip x = 80, width
				// 20, and leaves the container at width 80.
				result.x += container.width - size;
				container.width -= size;
			} else if (quadrant == Quadrant.Top) {
				result.height = size;
				container.y += size;
				container.height -= size;
			} else if (quadrant == Quadrant.Bottom) {
				result.height = size;
				result.y += container.height - size;
				container.height -= size;
			}
			return result;
		}
	}
}
