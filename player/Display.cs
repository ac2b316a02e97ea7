// The screen, as text: what a renderer would show of the current scene. The scene's name; each active
// text with its object's name; each active button, with what its texts and icons show; each input
// field; icons; the page of each swipe view; and in the Game scene the board, the hands and the turn.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds a text picture of the current scene from Host's objects and components, in a fixed
    /// order: the scene name, then one line per shown text, input field, icon or swipe view, then
    /// the collection slots, the character renderer, the board block, and last a single buttons
    /// line. Anything under a button is folded into that button's label instead of getting its own
    /// line. Anything under a swipe view is replaced by the view's current page. Lines whose object
    /// names repeat get the parent's name in front, and repeated button names get an index, so
    /// every line and button can be told apart.
    /// </summary>
    public static class Display
    {
        public static string Print()
        {
            var screen = new StringBuilder();
            screen.AppendLine("== " + Host.SceneName + " ==");
            var buttons = new List<(string name, string label)>();
            var shown = new List<(GameObject go, string text)>();
            foreach (GameObject go in Host.Objects)
            {
                // Children of a button, even a disabled one, are left to that button's label. A
                // CollectionMenuStone and everything beneath it are skipped here, because they are
                // listed as slots further down.
                if (!go.activeInHierarchy || IsInside<SimpleButton>(go, false) || IsInside<CollectionMenuStone>(go, true)) continue;
                // Only an enabled button goes into the buttons line. A disabled one falls through
                // and may still print as a plain text or icon.
                if (go.GetComponent<SimpleButton>() is SimpleButton button && button.enabled)
                {
                    buttons.Add((go.name, Label(go)));
                    continue;
                }
                // Pages and arrows inside a swipe view are not listed. The view itself reports its
                // current page just below.
                if (IsInside<SwipeView>(go, false)) continue;
                if (go.GetComponent<SwipeView>() is SwipeView swipe)
                {
                    // The pages are the children of the child named "content", and each must carry
                    // a Text. With SelectionIndex 1 over the pages Easy, Medium and Hard, the line
                    // reads "Medium (2/3)".
                    List<Transform> pages = go.transform.Cast<Transform>().First(t => t.gameObject.name == "content").Cast<Transform>().ToList();
                    shown.Add((go, pages[swipe.SelectionIndex].GetComponent<Text>().text + " (" + (swipe.SelectionIndex + 1) + "/" + pages.Count + ")"));
                    continue;
                }
                // Each line break in a text is followed by four spaces, so later lines stay
                // indented under the name. One object can add several lines here: one for a shown
                // Text, one for an InputField and one for a shown Image.
                if (go.GetComponent<Text>() is Text text && Shows(text)) shown.Add((go, text.text.Replace("\n", "\n    ")));
                if (go.GetComponent<InputField>() is InputField field) shown.Add((go, "[" + field.text + "]"));
                if (go.GetComponent<Image>() is Image image && Shows(image)) shown.Add((go, image.sprite.name));
            }
            // A name that several lines share gets its parent's name in front.
            var shared = shown.GroupBy(line => line.go.name).Where(g => g.Count() > 1).Select(g => g.Key).ToHashSet();
            foreach (var (go, text) in shown)
            {
                screen.AppendLine((shared.Contains(go.name) ? go.transform.parent.gameObject.name + "/" : "") + go.name + ": " + text);
            }
            // Slots are ordered by SlotIndex. Indices 0 to 3 print as loadout and higher ones as
            // spare.
            foreach (CollectionMenuStone stone in Host.Components<CollectionMenuStone>().OrderBy(s => s.SlotIndex))
            {
                screen.AppendLine("slot" + stone.SlotIndex + ": " + stone.Stone + (stone.SlotIndex < 4 ? " (loadout)" : " (spare)"));
            }
            foreach (MeshRenderer renderer in Host.Components<MeshRenderer>())
            {
                if (renderer.gameObject.name == "characterRenderer") screen.AppendLine("characterRenderer: " + renderer.material.name);
            }
            // The board block appears only in a scene that holds a Slots component.
            if (Host.Components<Slots>().FirstOrDefault() is Slots slots) Board(screen, slots);
            var names = buttons.GroupBy(b => b.name).Where(g => g.Count() > 1).Select(g => g.Key).ToHashSet();
            var seen = new Dictionary<string, int>();
            var listed = new List<string>();
            foreach (var (name, label) in buttons)
            {
                string numbered = name;
                if (names.Contains(name))
                {
                    // A repeated name counts up from 0 in the order the buttons were met, so two
                    // backButtons become backButton[0] and backButton[1]. A name that occurs once
                    // gets no index.
                    seen[name] = seen.TryGetValue(name, out int index) ? index + 1 : 0;
                    numbered += "[" + seen[name] + "]";
                }
                // A button with nothing shown on it prints by its name alone.
                listed.Add(label.Length > 0 ? numbered + " (" + label + ")" : numbered);
            }
            screen.AppendLine("buttons: " + string.Join(", ", listed));
            return screen.ToString();
        }

        static void Board(StringBuilder screen, Slots slots)
        {
            // The column numbers in this header are nine characters apart, the same width each
            // cell is padded to below.
            screen.AppendLine("board:   0        1        2        3        4        5");
            for (int y = 0; y < Slots.Rows; y++)
            {
                // The nine-space prefix matches the width of "board:   ", so each cell lines up
                // under its column number.
                var row = new StringBuilder("         ");
                for (int x = 0; x < Slots.Columns; x++)
                {
                    Stone stone = slots.GetSlot(x, y).GetStone();
                    string cell = ".";
                    if (stone != null)
                    {
                        StoneType type = BoardData.ByteToStone(stone.Value);
                        // An empty slot prints ".", a plain (Draw) stone prints W or B, and any
                        // other stone adds its type, for example W+AxeLeft.
                        cell = (BoardData.IsByteWhite(stone.Value) ? "W" : "B") + (type == StoneType.Draw ? "" : "+" + type);
                    }
                    row.Append(cell.PadRight(9));
                }
                // TrimEnd drops the padding after the last cell.
                screen.AppendLine(row.ToString().TrimEnd());
            }
            Hand player = Hand.GetPlayerHand(), opponent = Hand.GetOpponentHand();
            // The player's hand is listed value by value, while the opponent's hand further down
            // is only counted.
            screen.AppendLine("hand: " + string.Join(", ", player.GetHandValues()) + " (bag " + player.StonesInBag.Count + ")");
            screen.AppendLine("opponent: " + opponent.StonesInHand.Count + " in hand (bag " + opponent.StonesInBag.Count + ")");
            screen.AppendLine("turn: " + (GameInfo.isWhiteTurn ? "white" : "black") + ", you are " + (GameInfo.isPlayerWhite ? "white" : "black"));
        }

        /// <summary>
        /// What a button shows: its texts and icons.
        /// </summary>
        static string Label(GameObject go)
        {
            // The object's own text comes first, then its sprite name, then the labels of its
            // active children, depth first, all joined by spaces. A button whose image has no
            // sprite but whose child text reads "OK" gives "OK".
            var parts = new List<string>();
            if (go.GetComponent<Text>() is Text text && Shows(text)) parts.Add(text.text);
            if (go.GetComponent<Image>() is Image image && Shows(image)) parts.Add(image.sprite.name);
            foreach (Transform child in go.transform)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                string inner = Label(child.gameObject);
                if (inner.Length > 0) parts.Add(inner);
            }
            return string.Join(" ", parts);
        }

        static bool Shows(Image image)
        {
            // An image counts only when it is enabled, has a sprite and is not fully transparent.
            // A disabled or alpha-0 image therefore prints nothing.
            return image.enabled && image.sprite != null && image.color.a > 0;
        }

        static bool Shows(Text text)
        {
            // A text counts only when it is enabled, non-empty and not fully transparent.
            return text.enabled && text.text.Length > 0 && text.color.a > 0;
        }

        static bool IsInside<T>(GameObject go, bool self)
        {
            // With self false the search starts at the parent, so an object is not counted as
            // inside its own component. With self true the object itself is checked as well.
            for (Transform t = self ? go.transform : go.transform.parent; t != null; t = t.parent)
            {
                if (t.GetComponent<T>() != null) return true;
            }
            return false;
        }
    }
}
