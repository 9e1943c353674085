using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>
    /// The list of placeholders the user drags into a letter. A real tree, so the
    /// fields fall into folders.
    /// </summary>
    internal static class FieldPalette
    {
        /// <summary>Clipboard format that identifies a dragged placeholder.</summary>
        public const string FieldFormat = "NorveRex.LetterField";

        /// <summary>
        /// The placeholder that opens a free-text box wherever it is dropped.
        /// </summary>
        public const string FreeText = "@free-text";

        /// <summary>
        /// Builds an empty right-to-left tree. activate is called only for nodes with a Tag, on
        /// double-click or Enter, so folders and hint entries never reach it.
        /// </summary>
        public static TreeView Create(Action<TreeNode> activate)
        {
            var tree = new TreeView
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                RightToLeft = RightToLeft.Yes,
                RightToLeftLayout = true,
                Font = CheckFormKit.Regular(9f),
                ForeColor = CheckFormKit.Ink,
                ItemHeight = 28,
                Indent = 16,
                FullRowSelect = true,
                HideSelection = false,
                ShowLines = false,
                ShowNodeToolTips = true
            };
            tree.NodeMouseDoubleClick += (s, e) =>
            {
                // Folders carry no placeholder, only its leaves do.
                if (e.Node != null && e.Node.Tag != null) activate(e.Node);
            };
            tree.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return && tree.SelectedNode != null && tree.SelectedNode.Tag != null)
                {
                    // SuppressKeyPress stops the Return from also producing a key press.
                    e.Handled = e.SuppressKeyPress = true;
                    activate(tree.SelectedNode);
                }
            };
            tree.ItemDrag += (s, e) =>
            {
                if (!(e.Item is TreeNode node) || node.Tag == null) return;
                // Selects the node so the highlight shows what is being dragged.
                tree.SelectedNode = node;
                // a saved snippet travels with its own formatting as RTF; a field
                // travels as its token together with its name.
                var data = new DataObject();
                if (node.Tag is LetterSnippet sn)
                {
                    data.SetData(DataFormats.Rtf, sn.Body);
                    data.SetData(DataFormats.UnicodeText, LetterFields.PlainText(sn.Body));
                }
                else
                {
                    string tag = (string)node.Tag;
                    // Free text drops no text of its own. The custom format carries the raw tag so
                    // a drop target can tell a field from plain pasted text.
                    data.SetData(DataFormats.UnicodeText, tag == FreeText ? "" : LetterFields.Token(tag));
                    data.SetData(FieldFormat, tag);
                }
                // DoDragDrop returns only when the drag ends.
                tree.DoDragDrop(data, DragDropEffects.Copy);
            };
            return tree;
        }

        /// <summary>
        /// Adds one leaf for each distinct piece of a date field. Shared between the
        /// template's own date fields and the date custom fields of persons and courses.
        /// </summary>
        static void AddDateNodes(TreeNode g, string dateField)
        {
            // Each leaf uses the same generated name as both its text and its tag, so dragging it
            // inserts exactly the name shown.
            foreach (string part in LetterFields.DatePartNames())
                g.Nodes.Add(new TreeNode(LetterFields.DatePart(part, dateField))
                {
                    Tag = LetterFields.DatePart(part, dateField),
                    ToolTipText = part + " از «" + dateField + "»",
                    ForeColor = CheckFormKit.Ink
                });
        }

        /// <summary>
        /// Removes, in place, every leaf that does not match and every folder left empty.
        /// A leaf also matches on its tooltip.
        /// </summary>
        static bool Prune(TreeNode node, string key)
        {
            // A matching node is kept whole, children included. A folder matches only on its text,
            // while a leaf also matches on its tooltip. False tells the caller to remove the node.
            if (ArchiveKit.Matches(node.Text, key) || (node.Tag != null && ArchiveKit.Matches(node.ToolTipText ?? "", key)))
                return true;
            // Walks backwards so a removal does not shift children still to be checked.
            for (int i = node.Nodes.Count - 1; i >= 0; i--)
                if (!Prune(node.Nodes[i], key)) node.Nodes.RemoveAt(i);
            return node.Nodes.Count > 0;
        }

        public static void Fill(TreeView tree, LetterKind kind, TemplateMode mode,
                                IEnumerable<LetterCustomField> custom, IEnumerable<LetterSnippet> snippets,
                                string firstGroup = null, string filter = null)
        {
            // EndUpdate sits in finally so the tree redraws even if filling throws.
            tree.BeginUpdate();
            try
            {
                tree.Nodes.Clear();
                // Custom fields without a name are left out, and that includes the later check on
                // whether the template has fields of its own.
                var own = custom.Where(f => !string.IsNullOrWhiteSpace(f.Name)).ToList();

                // A form takes free text typed on the page itself; a text template
                // takes saved snippets instead.
                if (mode == TemplateMode.Form)
                {
                    // In Form mode this folder comes first, which moves the template's own folder
                    // to index 1.
                    var free = tree.Nodes.Add("کادر متن آزاد");
                    free.NodeFont = CheckFormKit.Bold(9f);
                    free.Nodes.Add(new TreeNode("متن آزاد (بکشید و داخلش تایپ کنید)")
                    {
                        Tag = FreeText, ToolTipText = "روی هر جای صفحه رها کنید و همان‌جا بنویسید؛ بعداً با دوبار کلیک یا F2 متنش عوض می‌شود",
                        ForeColor = CheckFormKit.Success
                    });
                }

                if (own.Count > 0)
                {
                    // fields the creator added stand above the built-in ones, as their own folder
                    var g = tree.Nodes.Add("فیلدهای این قالب");
                    g.NodeFont = CheckFormKit.Bold(9f);
                    foreach (var f in own)
                    {
                        if (f.IsPerson)
                        {
                            var person = new TreeNode(f.Name)
                            {
                                Tag = f.Name, ToolTipText = "شخص از معرفی اشخاص؛ هنگام صدور در سربرگ انتخاب می‌شود",
                                ForeColor = LetterKit.MissionAccent
                            };
                            g.Nodes.Add(person);
                            // The first entry of Names() is skipped, and every later one becomes a
                            // child leaf of the person node.
                            foreach (string attr in f.Names().Skip(1))
                                person.Nodes.Add(new TreeNode(attr) { Tag = attr, ForeColor = CheckFormKit.Ink });
                            continue;
                        }
                        g.Nodes.Add(new TreeNode(f.Name)
                        {
                            Tag = f.Name, ToolTipText = f.TypeName + (f.PerRecipient ? "، برای هر گیرنده جدا" : "، برای همه گیرنده‌ها یکی") + (f.AskOnPrint ? "، هر بار چاپ پرسیده می‌شود" : ""),
                            ForeColor = LetterKit.Accent
                        });
                        if (f.Type == LetterFieldType.Date) AddDateNodes(g, f.Name);
                    }
                }

                // Mission-only fields appear only for mission letters. That one named field is
                // offered only in Text mode.
                var visible = LetterFields.BuiltIn.Where(f => kind == LetterKind.Mission || !f.MissionOnly)
                                 .Where(f => mode == TemplateMode.Text || f.Name != "جدول اشخاص");
                // OrderBy is stable, so it lifts only firstGroup to the top and the other groups
                // keep the order GroupBy gives them.
                foreach (var grp in visible.GroupBy(f => f.Group).OrderBy(g => g.Key == firstGroup ? 0 : 1))
                {
                    var g = tree.Nodes.Add(grp.Key);
                    g.NodeFont = CheckFormKit.Bold(9f);
                    foreach (var f in grp)
                        g.Nodes.Add(new TreeNode(f.Name) { Tag = f.Name, ToolTipText = f.Hint ?? "", ForeColor = f.Group == "فهرست اشخاص (نامه گروهی)" ? LetterKit.MissionAccent : CheckFormKit.Ink });
                    // the custom fields read one source each, so they sit with the group they
                    // come from instead of in a folder of their own
                    if (grp.Key == "گیرنده")
                        foreach (var cf in LetterFields.PersonCustomFields())
                        {
                            // The caption is trimmed for both text and tag, so the inserted name
                            // never carries stray spaces.
                            g.Nodes.Add(new TreeNode(cf.Caption.Trim()) { Tag = cf.Caption.Trim(), ToolTipText = "فیلد سفارشی معرفی اشخاص", ForeColor = CheckFormKit.Success });
                            if (cf.FieldType == ProductFieldType.Date) AddDateNodes(g, cf.Caption.Trim());
                        }
                    if (grp.Key == "دوره آموزشی")
                        foreach (var cf in LetterFields.CourseCustomFields())
                        {
                            g.Nodes.Add(new TreeNode(cf.Caption.Trim()) { Tag = cf.Caption.Trim(), ToolTipText = "فیلد دلخواه دوره آموزشی (فرم دوره ← فیلدهای دوره)", ForeColor = CheckFormKit.Success });
                            if (cf.FieldType == ProductFieldType.Date) AddDateNodes(g, cf.Caption.Trim());
                        }
                }

                if (mode == TemplateMode.Text)
                {
                    var sn = tree.Nodes.Add("متن‌های آماده");
                    sn.NodeFont = CheckFormKit.Bold(9f);
                    sn.ToolTipText = "پاراگراف‌های تکراری؛ با «ذخیره انتخاب» زیر همین فهرست اضافه می‌شوند";
                    foreach (var s in snippets)
                        sn.Nodes.Add(new TreeNode(s.Name) { Tag = s, ToolTipText = LetterDb.Cut(LetterFields.PlainText(s.Body), 200), ForeColor = CheckFormKit.Success });
                    // This hint leaf has no Tag, so it can be neither activated nor dragged.
                    if (sn.Nodes.Count == 0) sn.Nodes.Add(new TreeNode("(هنوز متنی ذخیره نشده)") { ForeColor = CheckFormKit.Muted });
                }

                // an empty folder is noise after filtering, and an unmatched search is
                // better stated than left blank
                bool searching = !string.IsNullOrWhiteSpace(filter);
                // The filter is trimmed before matching, and top-level folders are pruned like any
                // other node.
                if (searching)
                    for (int i = tree.Nodes.Count - 1; i >= 0; i--)
                        if (!Prune(tree.Nodes[i], filter.Trim())) tree.Nodes.RemoveAt(i);
                tree.ExpandAll();
                if (!searching)
                {
                    // the entries among the template's own fields start folded so the
                    // palette stays short
                    if (own.Count > 0)
                        foreach (TreeNode g in tree.Nodes[mode == TemplateMode.Form ? 1 : 0].Nodes) g.Collapse();
                }
                else if (tree.Nodes.Count == 0)
                    tree.Nodes.Add(new TreeNode("چیزی پیدا نشد") { ForeColor = CheckFormKit.Muted });
                // Scrolls back to the top after a refill.
                if (tree.Nodes.Count > 0) tree.Nodes[0].EnsureVisible();
            }
            finally { tree.EndUpdate(); }
        }
    }
}
