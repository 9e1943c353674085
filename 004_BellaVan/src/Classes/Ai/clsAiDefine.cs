/*
 * Turns spoken or assistant-parsed commands into new person and product records, and into
 * definitions attached to invoice drafts for names that matched nothing. FillGroups splits
 * multi-item product commands and works out each one's parent group from the sentence;
 * BuildDefine, Propose and Start attach an AiDefinition where no existing record fits. RunAuto
 * then executes the definitions in an order that creates a wanted group before its members,
 * through Do and Create. Do and Create write via CreateProduct/CreatePerson, register new ids with
 * clsAiMatch and write the audit log. In the dialog path, Current, Options and Answer move a
 * definition's Stage forward from the user's replies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BellaVan.Core;

namespace BellaVan.Classes.Ai
{
    /// <summary>ساخت تعریف تازه همراه فاکتور (محور با ربات، ویرایش از خود سند)</summary>
    static class clsAiDefine
    {
        /// <summary>برای نامی که پیدا نشد و گزینه\u200Cای هم ندارد، تعریف تازه پیشنهاد می\u200Cشود</summary>
        public static void Propose(AiDraft d, string heard, clsAiMatch match, AiSettings ai)
        {
            // Without a matcher nothing is proposed. A party definition is added only when no
            // party id was resolved, no candidate choices exist and something was actually spoken
            // for the party.
            if (match == null) return;
            if (d.PartyId <= 0 && d.PartyChoices.Count == 0 && d.PartySpoken.Length > 0)
                d.PartyDefine = new AiDefinition { Name = Clean(d.PartySpoken) };

            // Rows are considered only for invoice drafts. Each row with no product id, no
            // candidate choices and non-empty spoken text gets a product definition and a group
            // suggestion.
            if (!d.IsInvoice) return;
            foreach (var r in d.Rows.Where(x => x.ProductId <= 0 && x.Choices.Count == 0
                                             && x.Spoken.Length > 0))
            {
                r.Define = new AiDefinition { IsProduct = true, Name = Clean(r.Spoken) };
                // The heard sentence is passed along so the assistant, if consulted, sees the full
                // context and not just the item name.
                Suggest(r.Define, heard, match, ai);
            }
        }

        /// <summary>پیشنهاد زیر کدام سرگروه: سریع با متن، هوشمند با کمک دستیار</summary>
        static void Suggest(AiDefinition def, string heard, clsAiMatch match, AiSettings ai)
        {
            // Up to 6 ranked groups are kept as the definition's choices even when one is picked
            // automatically, so a later question can still list them.
            var near = match.RankGroups(def.Name, 6);
            def.Groups = near.Select(Choice).ToList();

            var top = near.FirstOrDefault();
            // Only a confident text match is taken without asking. For example, a top score of 0.9
            // sets the group here, while 0.8 falls through to the assistant.
            if (top != null && top.Score > 0.85)
            {
                def.GroupId = top.ID;
                def.GroupName = top.Title;
                return;
            }
            // The assistant is used only when settings exist and report ready. Its pick counts
            // only if it equals the ID of one of all groups; otherwise GroupId stays unset.
            // Exceptions are logged and swallowed, so a failing assistant leaves the definition
            // ungrouped instead of aborting the proposal.
            if (ai == null || !ai.IsReady) return;
            try
            {
                var all = match.AllGroups();
                var pick = clsAiAssistant.ChooseGroup(ai, heard, def.Name, all);
                var hit = all.FirstOrDefault(g => g.ID == pick);
                if (hit != null) { def.GroupId = hit.ID; def.GroupName = hit.Title; }
            }
            catch (Exception err) { clsErrorLog.Write(err, "تشخیص سرگروه کالا توسط دستیار"); }
        }

        /// <summary>
        /// Converts a match into a dialog choice, trimming the title so later comparisons against
        /// user text are not thrown off by padding.
        /// </summary>
        static AiChoice Choice(AiMatch m) =>
            new AiChoice { Id = m.ID, Title = m.Title.Trim(), Detail = m.Detail };

        /// <summary>اصلاح نام آزاد گفته\u200Cشده؛ دستیاران همیشه آن را با گیومه تمیز نمی\u200Cدهند</summary>
        static string Clean(string name)
        {
            // Normalizes the free name: it passes through clsAiMatch.Latin, Arabic yeh and kaf
            // become their Persian forms, and zero-width non-joiners become spaces. Surrounding
            // quote marks, commas and periods are then trimmed, and a trailing object marker "را"
            // or "رو" is dropped. For example, "میز تحریر را" becomes "میز تحریر". The result is
            // capped at 150 characters.
            var s = clsAiMatch.Latin(name ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace('\u200C', ' ').Trim();
            s = s.Trim('«', '»', '"', '،', ',', '.');
            s = Regex.Replace(s, @"\s+(?:را|رو)$", "").Trim();
            return s.Length > 150 ? s.Substring(0, 150) : s;
        }

        /// <summary>
        /// Products search product groups (up to 6). Persons first have group words stripped, then
        /// search people (up to 8). If stripping leaves nothing, an empty list is returned without
        /// querying.
        /// </summary>
        static List<AiMatch> FindGroups(bool product, string spoken, clsAiMatch match)
        {
            if (product) return match.Groups(spoken, 6);
            var s = clsAiMatch.WithoutGroupWords(spoken);
            return s.Length > 0 ? match.People(s, 8) : new List<AiMatch>();
        }

        /// <summary>عبارت\u200Cهایی که می\u200Cگویند تعریف زیر کدام سرگروه برود</summary>
        static readonly Regex GroupPhrase = new Regex(
            // «مجموعه حسگرها را زیر مجموعه سنسور لیزری شان دهنده را تعریف کن»: دو «زیر» پشت سر هم هست
            // و اگر فقط یکی خورده شود، نام گروه «حسگرها را زیر» می\u200Cشود و کالا هم شکل می\u200Cگیرد
            @"(?:زیر\s*(?:مجموعه|مجموعی|مجموع|فصل|گروه)|در\s*(?:مجموعه|گروه|فصل)|(?<![\wآ-ی])مجموع(?:ه|ی)?)(?:\s*ی)?\s+(?:(?<that>اون|آن|این|همین)(?![\wآ-ی])|(?<g>[^،,.؛\n]+))",
            RegexOptions.Compiled);
        /// <summary>
        /// Splits a name that carries its own placement, such as a name followed by "زیر گروه X",
        /// optionally in parentheses or brackets, into n (the name) and g (the group). The lazy n
        /// makes the split happen at the first group phrase.
        /// </summary>
        static readonly Regex NameWithGroup = new Regex(
            @"^(?<n>.+?)\s*[\(\[]?\s*(?:زیر\s*(?:مجموعه|مجموعی|فصل|گروه)|در\s*(?:مجموعه|گروه|فصل))(?:\s*ی)?\s+(?<g>[^\)\]]+?)\s*[\)\]]?$",
            RegexOptions.Compiled);
        /// <summary>
        /// Words at which the group name taken from GroupPhrase stops: object markers, define/add
        /// verbs and conjunctions. This keeps the group from absorbing the rest of the command.
        /// </summary>
        static readonly string[] GroupStop = { "را", "رو", "تعریف", "معرفی", "اضافه", "کن", "کنید", "کنیم", "کنم", "و", "به", "با" };

        /// <summary>
        /// Persons, and commands without items, use Party. Products use the first item's product
        /// and append the model when the product text does not already contain it
        /// (case-insensitive). Example: product "گوشی" with model "A12" gives "گوشی A12"; product
        /// "گوشی A12" with model "A12" stays unchanged. An empty product yields the model alone.
        /// </summary>
        static string NameOf(AiCommand c)
        {
            if (c.Action == "define_person" || c.Items.Count == 0) return c.Party;
            var it = c.Items[0];
            var p = (it.Product ?? "").Trim();
            var m = (it.Model ?? "").Trim();
            if (p.Length == 0) return m;
            return m.Length > 0 && p.IndexOf(m, StringComparison.OrdinalIgnoreCase) < 0 ? p + " " + m : p;
        }
        /// <summary>
        /// Writes a corrected name back to the same place NameOf reads it from. For products, the
        /// first item is replaced by a new AiItem that carries Model, Quantity, Price and PriceKind
        /// over.
        /// </summary>
        static void SetName(AiCommand c, string name)
        {
            if (c.Action == "define_person" || c.Items.Count == 0) c.Party = name;
            else c.Items[0] = new AiItem { Product = name, Model = c.Items[0].Model, Quantity = c.Items[0].Quantity,
                                           Price = c.Items[0].Price, PriceKind = c.Items[0].PriceKind };
        }

        /// <summary>
        /// Returns the command list with multi-item product definitions expanded and each
        /// definition's Group or AsGroup filled in from the names and the heard sentence.
        /// Non-definition commands pass through unchanged.
        /// </summary>
        public static List<AiCommand> FillGroups(System.Collections.Generic.IList<AiCommand> commands, string heard, clsAiMatch match)
        {
            var expanded = new List<AiCommand>();
            foreach (var c in commands)
            {
                // A define_product command with several items becomes one command per item, so
                // each can get its own group. AsGroup survives only when nothing has been added to
                // the result yet, so at most the very first resulting command keeps it.
                if (c.Action == "define_product" && c.Items.Count > 1)
                {
                    foreach (var it in c.Items)
                    {
                        var one = new AiCommand { Action = c.Action, Heard = c.Heard, Group = c.Group,
                                                  AsGroup = c.AsGroup && expanded.Count == 0 };
                        one.Items.Add(it);
                        expanded.Add(one);
                    }
                    continue;
                }
                expanded.Add(c);
            }

            // First, a group stated inside the name itself is split off, unless the command
            // already has an explicit group. Any definition that ends up with a group can no
            // longer also be treated as a group.
            var defs = expanded.Where(c => c.IsDefine).ToList();
            foreach (var c in defs)
            {
                var one = Clean(NameOf(c));
                var hit = NameWithGroup.Match(one);
                if (hit.Success)
                {
                    SetName(c, hit.Groups["n"].Value.Trim());
                    if (c.Group.Length == 0) c.Group = Clean(hit.Groups["g"].Value);
                }
                c.Group = Clean(c.Group);
                if (c.Group.Length > 0) c.AsGroup = false;
            }
            // Nothing is inferred when there are no definitions, or when every one already has a
            // group or is itself a group.
            if (defs.Count == 0 || defs.All(c => c.Group.Length > 0 || c.AsGroup)) return expanded;

            // The sentence gets the same normalization as Clean, so the cleaned names can be
            // located in it with ordinal IndexOf.
            var s = clsAiMatch.Latin(heard ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace('\u200C', ' ');
            var phrase = GroupPhrase.Match(s);
            if (!phrase.Success) return expanded;

            var names = defs.Select(c => Clean(NameOf(c))).ToList();
            AiCommand parent = null;
            string group;
            // A demonstrative ("that/this") refers back to a named item. The parent is the latest
            // definition whose name appears before the phrase; if none does, the first definition
            // is used. That parent is marked as a group and its name becomes the group for the
            // others.
            if (phrase.Groups["that"].Success)
            {
                // «آن» به چیزی اشاره دارد که پیش\u200Cتر شنیده شده؛ اگر نباشد نخستین دستور سرگروه می\u200Cشود
                parent = defs.Where(c => s.IndexOf(Clean(NameOf(c)), StringComparison.Ordinal) is var at && at >= 0 && at < phrase.Index)
                             .OrderByDescending(c => s.IndexOf(Clean(NameOf(c)), StringComparison.Ordinal))
                             .FirstOrDefault() ?? defs[0];
                group = Clean(NameOf(parent));
                parent.AsGroup = true;
            }
            else
            {
                // «تعریف شده توسط هوش مصنوعی» باید زیر «هوش مصنوعی» برود، نه واژه پس از «توسط»؛
                // از بلندترین فرم شروع می\u200Cکنیم و اگر قطع کوتاه\u200Cتر سرگروهی مطمئن درست کند آن را می\u200Cگیریم
                bool product = defs[0].Action == "define_product";
                // Up to 4 words are taken from the phrase, stopping at the first GroupStop word.
                // The longest prefix is tried first. For words A B C, it tries "A B C", then "A
                // B", then "A". A prefix is accepted if it equals a definition name in this batch
                // or gives a sure group match; otherwise the group falls back to "A".
                var words = phrase.Groups["g"].Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                  .TakeWhile(w => !GroupStop.Contains(w)).Take(4).ToArray();
                if (words.Length == 0) return expanded;
                group = words[0];
                for (int n = words.Length; n >= 1; n--)
                {
                    var part = string.Join(" ", words.Take(n));
                    if (names.Contains(part) || clsAiMatch.IsSure(FindGroups(product, part, match)))
                    { group = part; break; }
                }
                // If the chosen group is one of the definitions being made in this batch, that
                // definition becomes a main code rather than a member.
                parent = defs.FirstOrDefault(c => Clean(NameOf(c)) == group);
                if (parent != null) parent.AsGroup = true;
            }
            // The remaining ungrouped definitions get the group name as text. If it names a
            // definition in this batch, ResolveWanted later links it once that definition is
            // created.
            foreach (var c in defs)
                if (c != parent && c.Group.Length == 0 && !c.AsGroup) c.Group = group;
            return expanded;
        }

        /// <summary>
        /// Builds a draft for one define command. An existing record is selected when the match is
        /// sure; otherwise a definition is attached for the dialog or for RunAuto. Returns null
        /// when the cleaned name is empty.
        /// </summary>
        public static AiDraft BuildDefine(AiCommand c, string heard, clsAiMatch match, AiSettings ai)
        {
            var person = c.Action == "define_person";
            var name = Clean(NameOf(c));
            if (name.Length == 0) return null;
            var identity = (c.Identity ?? "").Trim();
            // A leading company or title prefix followed by a space is moved into identity, unless
            // identity was already given; "آقا" is stored as "آقای". For example, "شرکت آلفا"
            // gives identity "شرکت" and name "آلفا". The length check ensures something remains
            // after the prefix.
            if (person)
                foreach (var pre in new[] { "شرکت", "آقای", "خانم", "آقا" })
                    if (name.StartsWith(pre + " ", StringComparison.Ordinal) && name.Length > pre.Length + 1)
                    {
                        identity = identity.Length > 0 ? identity : (pre == "آقا" ? "آقای" : pre);
                        name = name.Substring(pre.Length + 1).Trim();
                        break;
                    }
            // گاهی درآورده «بدهکار» را می\u200Cبیند و همان را در یک بستانکاری می\u200Cریزد؛ خودِ متن پاک\u200Cتر می\u200Cگوید
            if (person) FixOpening(c, heard);
            // The draft is dated today. PartySpoken is set only for persons, so product drafts
            // never enter the party branch of Current.
            var draft = new AiDraft { Action = c.Action, Heard = heard ?? "", PartySpoken = person ? name : "",
                                      Date = DateTime.Today };

            if (person)
            {
                // A sure match selects the existing person and creates nothing. Otherwise the
                // definition keeps the command's mobile, identity, opening balances, a copy of its
                // fields and the wanted group. AsMain is set only when the command asked to be a
                // group without naming a parent.
                var people = match.People(name, 8);
                if (clsAiMatch.IsSure(people))
                    clsAiDrafts.SetParty(draft, people[0].ID, people[0].Title.Trim());
                else
                    draft.PartyDefine = new AiDefinition
                    {
                        Name = name, Mobile = c.Mobile, Identity = identity,
                        OpeningDebit = c.OpeningDebit, OpeningCredit = c.OpeningCredit,
                        Fields = new Dictionary<string, string>(c.Fields), WantedGroup = c.Group ?? "",
                        AsMain = c.AsGroup && (c.Group ?? "").Length == 0
                    };
                // Person drafts carry no rows, so Target and Current work through PartyDefine
                // alone.
                return draft;
            }

            // The row defaults to quantity 1 and holds the spoken name for display and for Clean
            // in Start.
            var row = new AiDraftRow { Spoken = name, Quantity = 1 };
            draft.Rows.Add(row);
            // دقیقا همان نام نباشد (مثلا «فرغون کارساز» همراه تعریف لاستیک) ادامه می\u200Cیابد
            var hit = match.Products(new AiItem { Product = name }, 8).FirstOrDefault(m => m.Title.Trim() == name);
            // Only an exact trimmed title among up to 8 product hits reuses an existing product; a
            // merely similar product still leads to a new definition.
            if (hit != null) clsAiDrafts.SetProduct(row, hit.ID, hit.Title.Trim());
            else
            {
                // اطلاعات داخل همان جمله هست؛ پاسخ دادن دوباره یک چیز تکراری است
                var it = c.Items.Count > 0 ? c.Items[0] : null;
                // The definition reuses details already given in the sentence, so the dialog does
                // not ask for them again.
                row.Define = new AiDefinition
                {
                    IsProduct = true, Name = name,
                    Fields = new Dictionary<string, string>(c.Fields),
                    WantedGroup = c.Group ?? "", AsMain = c.AsGroup && (c.Group ?? "").Length == 0
                };
                // Model, opening quantity and price come from the first item; the model goes
                // through Clean like the name.
                if (it != null) { row.Define.Model = Clean(it.Model); row.Define.Quantity = it.Quantity; row.Define.Price = it.Price; }
                // A group is suggested only when none was requested and the item is not itself
                // meant as a group, so an explicit placement is never overridden by a guess.
                if (row.Define.WantedGroup.Length == 0 && !c.AsGroup) Suggest(row.Define, heard, match, ai);
            }
            return draft;
        }

        /// <summary>جمله «بدهکار صد و پنجاه» را درست بخواند؛ ولی «تومانی/ریالی» بودن کلمه همان بستانکار را عوض کند
        /// باعث می\u200Cشود مبلغ\u200Cها ده برابر یا یک دهم شوند (۱۵۰۰ تومان به\u200Cجای ۱۵۰ هزار ریال)</summary>
        static void FixOpening(AiCommand c, string heard)
        {
            // Runs only when the command has no balance and there is a sentence to read. The debit
            // side takes the larger amount that clsAiMatch.AmountBefore finds for either debit
            // word; the credit side does the same for the credit words.
            if (c.OpeningDebit > 0 || c.OpeningCredit > 0 || string.IsNullOrWhiteSpace(heard)) return;
            var debit = Math.Max(clsAiMatch.AmountBefore(heard, "بدهی"), clsAiMatch.AmountBefore(heard, "بدهکار"));
            var credit = Math.Max(clsAiMatch.AmountBefore(heard, "بستانکار"), clsAiMatch.AmountBefore(heard, "طلب"));
            // یک عدد در همان جمله است و هیچ سمتی کنارش نیست
            if (debit <= 0 && credit <= 0)
            {
                // When no side word yields an amount, the amount found after "مانده" is used. It
                // is treated as credit if a credit word appears anywhere in the sentence,
                // otherwise as debit.
                var one = clsAiMatch.AmountAfter(heard, "مانده");   // «مانده حساب شصت میلیون»
                if (one <= 0) return;
                if (heard.Contains("بستانکار") || heard.Contains("طلب")) credit = one; else debit = one;
            }
            // واحد گفته\u200Cشده با واحد نمایش مبلغ در برنامه یکی می\u200Cشود
            decimal scale = 1m;
            string unit;
            // If reading the display unit fails, it counts as no unit, so scaling depends only on
            // what was heard.
            try { unit = (clsOption.UnitPrice ?? "").Trim(); } catch (Exception) { unit = ""; }
            bool shownAsToman = unit == "تومان";
            bool heardToman = heard.Contains("تومان") || heard.Contains("تومن");
            // Converts the spoken unit to the display unit: toman heard while the display is not
            // toman multiplies by 10, and rial heard while the display is toman multiplies by 0.1.
            // For example, 150,000 heard in toman on a non-toman display becomes 1,500,000.
            if (heardToman && !shownAsToman) scale = 10; else if (!heardToman && heard.Contains("ریال") && shownAsToman) scale = 0.1m;
            // When both sides were found, debit wins and credit is left at zero.
            if (debit > 0) c.OpeningDebit = debit * scale;
            else c.OpeningCredit = credit * scale;
        }

        /// <summary>
        /// Returns the definition a draft is about: PartyDefine for person actions, otherwise the
        /// first row's Define. The row output is always the first row, or null when there are no
        /// rows.
        /// </summary>
        static AiDefinition Target(AiDraft d, out AiDraftRow row)
        {
            row = d.Rows.FirstOrDefault();
            return d.Action == "define_person" ? d.PartyDefine : row == null ? null : row.Define;
        }

        static void ResolveWanted(AiDefinition def, clsAiMatch match, List<AiDefinition> made)
        {
            // Only unresolved wanted groups are handled. Definitions made earlier in this run are
            // checked first, by kind and SameName, using their new ids.
            if (def.WantedGroup.Length == 0 || def.GroupId > 0) return;
            var just = made.FirstOrDefault(x => x.IsProduct == def.IsProduct && x.NewId > 0 && clsAiMatch.SameName(x.Name, def.WantedGroup));
            if (just != null) { def.GroupId = just.NewId; def.GroupName = just.Name; def.WantedGroup = ""; return; }
            var hits = FindGroups(def.IsProduct, def.WantedGroup, match);
            // Next, an exact-name group is preferred, then a sure first hit; products also accept
            // an existing product with the exact name. On success WantedGroup is cleared;
            // otherwise it stays set, and RunAuto chooses "ng" to create the group.
            var hit = hits.FirstOrDefault(h => clsAiMatch.SameName(h.Title, def.WantedGroup)) ?? (clsAiMatch.IsSure(hits) ? hits[0] : null);
            if (hit == null && def.IsProduct)
                hit = match.Products(new AiItem { Product = def.WantedGroup }, 8)
                           .FirstOrDefault(h => clsAiMatch.SameName(h.Title, def.WantedGroup));
            if (hit != null) { def.GroupId = hit.ID; def.GroupName = hit.Title.Trim(); def.WantedGroup = ""; }
        }

        /// <summary>«نوشابه را زیر مجموعه هوش مصنوعی تعریف کن» پشت سر هم گفته شده است؛
        /// نام گروه در جمله دومی است، پس نوشابه باید تا بعد از تعریف همین گروه صبر کند</summary>
        static bool WaitsForOther(AiDraft d, List<AiDraft> todo)
        {
            AiDraftRow _;
            var def = Target(d, out _);
            if (def == null || def.WantedGroup.Length == 0 || def.GroupId > 0) return false;
            return todo.Any(o =>
            {
                if (ReferenceEquals(o, d)) return false;
                AiDraftRow ignore;
                var other = Target(o, out ignore);
                return other != null && other.IsProduct == def.IsProduct
                       && other.NewId <= 0 && clsAiMatch.SameName(other.Name, def.WantedGroup);
            });
        }

        /// <summary>اجرای پشت سر هم همهٔ تعریف\u200Cهایی که دستور کامل داشته\u200Cاند؛ خطاهای نهایی باز می\u200Cگردند</summary>
        public static List<string> RunAuto(List<AiDraft> drafts, clsAiMatch match, AccessCheck access)
        {
            // Executes every definition draft without asking and removes the successful ones from
            // drafts. Returns notes, with the tree summary first when anything was made.
            var notes = new List<string>();
            AiDraftRow _;
            var defs = drafts.Where(x => x.IsDefine).ToList();
            if (defs.Count == 0) return notes;

            // Older pending definitions with the same names are closed, so only this batch
            // remains.
            ReplacePending(defs);
            // تعریفی که نامش سرگروهِ خواسته\u200Cشده\u200Cی تعریف دیگری است، کد اصلی می\u200Cشود
            var asked = new HashSet<string>(defs.Select(d => Target(d, out _)).Where(x => x != null && x.WantedGroup.Length > 0).Select(x => x.WantedGroup));
            foreach (var d in defs)
            {
                var def = Target(d, out _);
                if (def != null && def.WantedGroup.Length == 0 && def.GroupId <= 0 && asked.Any(w => clsAiMatch.SameName(w, def.Name)))
                    def.AsMain = true;
            }

            // Main codes are ordered first; otherwise the original order is kept, because OrderBy
            // is stable.
            var todo = defs.OrderBy(x => { AiDraftRow _r; var def = Target(x, out _r); return def != null && def.AsMain ? 0 : 1; }).ToList();
            var made = new List<AiDefinition>();
            while (todo.Count > 0)
            {
                var d = todo.FirstOrDefault(x => !WaitsForOther(x, todo)) ?? todo[0];
                todo.Remove(d);
                AiDraftRow row;
                var def = Target(d, out row);
                // A missing or inactive definition is reported as already defined and removed from
                // the list.
                if (def == null || !def.Active)
                {
                    notes.Add("«" + (d.PartyName.Length > 0 ? d.PartyName : row == null ? "" : row.ProductName) + "» از قبل تعریف شده است.");
                    drafts.Remove(d);
                    continue;
                }
                string note;
                // A main code is created with no parent. Products go through Do "m", while persons
                // call Create with parent 0.
                if (def.AsMain)
                {
                    def.GroupId = 0;
                    note = def.IsProduct ? Do(d, def, row, "m", 0, match, access) : Create(d, def, row, 0, match, access);
                }
                else
                {
                    ResolveWanted(def, match, made);
                    // "ng" creates the still-unresolved wanted group before the item; "y" goes to
                    // Do's default branch.
                    note = Do(d, def, row, def.WantedGroup.Length > 0 && def.GroupId <= 0 ? "ng" : "y", 0, match, access);
                }
                // A group made along the way is recorded before its member, so ResolveWanted and
                // Tree find both by id.
                if (def.NewId > 0)
                {
                    drafts.Remove(d);
                    if (def.MadeGroupId > 0)
                        made.Add(new AiDefinition { IsProduct = def.IsProduct, Name = def.GroupName, NewId = def.MadeGroupId, NewCode = def.MadeGroupCode, Made = true });
                    made.Add(def);
                }
                else if (def.Stage == 2 || def.Stage == 3 || def.Stage == 5) { }
                else notes.Add(note);
            }
            if (made.Count > 0) notes.Insert(0, Tree(made));
            return notes;
        }

        /// <summary>گزارش تعریفِ انجام\u200Cشده به شکل درختی؛ همان انتخاب کاربر را خلاصه می\u200Cکند</summary>
        static string Tree(List<AiDefinition> created)
        {
            // A single creation gives one sentence saying where it was placed, with its code.
            var first = created[0];
            if (created.Count == 1)
                return Line(first, false, "") + (first.GroupId > 0 ? " زیر «" + first.GroupName + "»" : " به عنوان سرگروه")
                       + " تعریف شد (کد " + first.NewCode + ").";

            // Each item goes under its parent id. Items with no parent, and groups made by this
            // run (Made), become roots. A parent not created in this run gets a placeholder root
            // built from the child's GroupName and shown as already existing.
            var children = new Dictionary<long, List<AiDefinition>>();
            var roots = new List<AiDefinition>();
            var made = new HashSet<long>(created.Select(x => x.NewId));
            var invented = new Dictionary<long, AiDefinition>();
            foreach (var d in created)
            {
                var parent = d.Made ? 0 : d.GroupId;   // سرگروهی که همین دستور ساخته در ریشه می\u200Cآید
                if (parent <= 0) { roots.Add(d); continue; }
                if (!made.Contains(parent) && !invented.ContainsKey(parent))
                {
                    // سرگروهی که از قبل بوده در فهرست نیست؛ برای نمایش از نام ثبت\u200Cشده در همین تعریف ساخته می\u200Cشود
                    var one = new AiDefinition
                    {
                        IsProduct = d.IsProduct, Name = d.GroupName, NewId = parent
                    };
                    invented[parent] = one;
                    roots.Add(one);
                }
                // Children are listed in creation order under each parent id.
                if (!children.TryGetValue(parent, out var list)) children[parent] = list = new List<AiDefinition>();
                list.Add(d);
            }
            var t = new System.Text.StringBuilder("ایجاد شد:\n");
            foreach (var root in roots)
                Branch(t, root, children, invented.ContainsKey(root.NewId), 0);
            // The closing hint points to the product or person form according to the kind of the
            // first created item.
            t.Append(first.IsProduct ? "اگر جایی اشتباه است، از فرم تعریف کالا اصلاحش کنید."
                                     : "اگر جایی اشتباه است، از فرم اشخاص اصلاحش کنید.");
            return t.ToString();
        }

        static void Branch(System.Text.StringBuilder b, AiDefinition def, Dictionary<long, List<AiDefinition>> children, bool alreadyThere, int depth)
        {
            // Each depth level indents 4 spaces, with a filled bullet at the root and a hollow one
            // below. The method recurses into children keyed by the node's NewId; only roots can
            // carry the already-existing suffix.
            b.Append(new string(' ', depth * 4)).Append(depth == 0 ? "▪ " : "◦ ")
             .Append(Line(def, true, alreadyThere ? " (از قبل بود)" : "")).Append('\n');
            if (children.TryGetValue(def.NewId, out var kids))
                foreach (var k in kids) Branch(b, k, children, false, depth + 1);
        }

        /// <summary>
        /// The non-tree form names the kind and puts details in parentheses. The tree form puts the
        /// code in front of the details and joins them with a dash.
        /// </summary>
        static string Line(AiDefinition def, bool tree, string suffix)
        {
            var d = def.Detail();
            if (!tree)
                return (def.IsProduct ? "کالای " : "شخص ") + "«" + def.Name + "»" + (d.Length > 0 ? " (" + d + ")" : "");
            if (def.NewCode > 0) d = "کد " + def.NewCode + (d.Length > 0 ? "، " + d : "");
            return "«" + def.Name + "»" + (d.Length > 0 ? " — " + d : "") + suffix;
        }

        /// <summary>متن یادداشت را برای خواندن با صدا آماده می\u200Cکند</summary>
        public static string Speakable(string note) =>
            Regex.Replace((note ?? "").Replace("▪", "").Replace("◦", "").Replace("—", ","), @"\s*\n\s*", ". ").Trim();

        /// <summary>وقتی برای همان نام یک تعریف تازه گفته می‌شود، از آن پس تنها همین می‌ماند</summary>
        static void ReplacePending(List<AiDraft> defs)
        {
            // Collects the target names of this batch and closes each pending define draft whose
            // target has one of those names, through clsAiDrafts.Close with a replacement reason.
            // Failures are logged and not rethrown, so RunAuto still proceeds.
            try
            {
                AiDraftRow _;
                var names = new HashSet<string>(defs.Select(d => Target(d, out _)).Where(x => x != null).Select(x => x.Name));
                foreach (var p in clsAiDrafts.Pending().Where(p => p.IsDefine))
                {
                    var def = Target(p, out _);
                    if (def != null && names.Contains(def.Name))
                        clsAiDrafts.Close(p.Id, 3, "جایگزین با دستور تازه", 1, 0);
                }
            }
            catch (Exception err) { clsErrorLog.Write(err, "کنار گذاشتن تعریف\u200Cهای قبلی دستیار"); }
        }

        /// <summary>
        /// Finds the next thing to ask about. The party comes first, then the first row without a
        /// product. True with a null def means candidate choices are pending without a definition;
        /// false means nothing is open.
        /// </summary>
        public static bool Current(AiDraft d, out AiDraftRow row, out AiDefinition def)
        {
            row = null;
            def = null;
            if (d.PartyId <= 0 && ((d.PartyDefine != null && d.PartyDefine.Active) || d.PartyChoices.Count > 0))
            {
                def = d.PartyDefine != null && d.PartyDefine.Active ? d.PartyDefine : null;
                return true;
            }
            // Rows are only walked for invoice or define drafts.
            if (!d.IsInvoice && !d.IsDefine) return false;
            foreach (var r in d.Rows.Where(x => x.ProductId <= 0))
            {
                // سرگروهی که پیشنهاد داده و جواب نگرفته، مانع جلو رفتن به کالای بعدی است
                if ((r.Define != null && r.Define.Active) || r.Choices.Count > 0)
                {
                    row = r;
                    def = r.Define != null && r.Define.Active ? r.Define : null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience wrapper that returns only the open definition; null also covers the case
        /// where plain choices are pending.
        /// </summary>
        public static AiDefinition Active(AiDraft d, out AiDraftRow row)
        {
            AiDefinition def;
            return Current(d, out row, out def) ? def : null;
        }

        /// <summary>
        /// Stage 1 is a yes/no question, so no choices are offered. Otherwise the definition's
        /// group choices are shown; without a definition, the row's or party's record choices are
        /// shown.
        /// </summary>
        public static List<AiChoice> Options(AiDraft d)
        {
            AiDraftRow row;
            AiDefinition def;
            if (!Current(d, out row, out def)) return new List<AiChoice>();
            if (def != null) return def.Stage == 1 ? new List<AiChoice>() : def.Groups;
            return row != null ? row.Choices : d.PartyChoices;
        }

        /// <summary>
        /// True when the reply contains a define, new or none-of-them word, meaning the user
        /// rejects the listed records.
        /// </summary>
        public static bool WantsDefine(string said) =>
            HasWord(Key(said), "تعریف", "تعریفش", "جدید", "هیچکدام", "هیچ کدام");

        /// <summary>شروع تعریف برای نام آزاد گفته\u200Cشده و انتخاب نزدیک\u200Cترین سرگروه</summary>
        public static AiDefinition Start(AiDraft d, clsAiMatch match, string heard, out AiDraftRow row)
        {
            // Returns an already active definition unchanged, or null when nothing is open. When
            // only choices were pending, a new definition is started: for the party if there is no
            // row, otherwise a product definition with a suggested group.
            AiDefinition existing;
            if (!Current(d, out row, out existing) || existing != null) return existing;
            if (row == null)
            {
                d.PartyDefine = new AiDefinition { Name = Clean(d.PartySpoken) };
                return d.PartyDefine;
            }
            row.Define = new AiDefinition { IsProduct = true, Name = Clean(row.Spoken) };
            // The assistant is deliberately not passed here, so the suggestion uses text ranking
            // only.
            Suggest(row.Define, heard, match, null);
            return row.Define;
        }

        /// <summary>یکدست کردن پاسخ کاربر برای مقایسه واژه به واژه</summary>
        static string Key(string said)
        {
            // Normalizes like Clean, lowercases, turns punctuation into spaces and collapses runs
            // of spaces. For example, "آره، بساز!" becomes "آره بساز".
            var s = clsAiMatch.Latin(said ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace("\u200C", " ")
                              .ToLowerInvariant();
            foreach (var ch in new[] { '،', ',', '.', '!', '؟', '?', ':', '؛', '«', '»', '"' })
                s = s.Replace(ch, ' ');
            return string.Join(" ", s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
        static readonly string[] YesWords = { "بله", "بلی", "اره", "آره", "آری", "اوکی", "باشه", "درسته",
                                              "تایید", "تأیید", "ok", "yes", "بزن", "حتما", "حتماً", "بساز" };
        static readonly string[] NoWords = { "نه", "نخیر", "خیر", "لغو", "انصراف", "no", "نمیخوام", "نمی\u200Cخوام", "نمیخواد" };
        static readonly string[] MainWords = { "سرگروه", "سر گروه", "کد اصلی", "کدهای اصلی", "کد های اصلی", "گروه اصلی", "اصلی" };
        static readonly string[] SubWords = { "زیرمجموعه", "زیر مجموعه", "زیرمجموعی", "زیر", "فصل" };

        /// <summary>
        /// Any no-word vetoes the answer, even when yes-words are also present.
        /// </summary>
        public static bool IsYes(string said)
        {
            var k = Key(said);
            return !HasWord(k, NoWords) && (HasWord(k, YesWords) || k.Contains("تعریف کن") || k.Contains("تعریفش کن"));
        }

        /// <summary>
        /// Multi-word phrases match as substrings of the key, while single words must equal a whole
        /// token. So "نه" does not match inside a longer word such as "نهایی".
        /// </summary>
        static bool HasWord(string key, params string[] words)
        {
            var tokens = key.Split(' ');
            return words.Any(w => w.Contains(" ") ? key.Contains(w) : tokens.Contains(w));
        }

        /// <summary>پاسخ کاربر به پرسش تعریف در گفتگوی دستیار</summary>
        public static bool Answer(AiDraft d, AiDefinition def, AiDraftRow row, string said, clsAiMatch match, AccessCheck access, out string note)
        {
            // Unlike IsYes, here a yes-word overrides a no-word. Returns false when the reply is
            // not understood, leaving the definition unchanged.
            note = null;
            var k = Key(said);
            var yes = HasWord(k, YesWords) || k.Contains("تعریف کن") || k.Contains("تعریفش کن");
            var no = !yes && HasWord(k, NoWords);
            // «سرگروه» به‌تنهایی فقط در سؤال سرگروه معنا دارد؛ «کد اصلی» یعنی سرگروه بدون پرسش دوباره
            var main = HasWord(k, MainWords) && !HasWord(k, SubWords);
            var sub = HasWord(k, SubWords);

            // Refusal sets stage 4 and leaves the choice to the user.
            if (no) { note = Do(d, def, row, "n", 0, match, access); return true; }
            // Only products can be made main codes from the dialog.
            if (def.IsProduct && main) { note = Do(d, def, row, "m", 0, match, access); return true; }
            // The reply itself is searched as a group name when something remains after removing
            // group words. A sure hit creates the item under it; otherwise up to 6 hits become
            // choices at stage 3.
            var hits = clsAiMatch.WithoutGroupWords(said).Length > 0 ? FindGroups(def.IsProduct, said, match) : new System.Collections.Generic.List<AiMatch>();
            if (hits.Count > 0)
            {
                if (clsAiMatch.IsSure(hits)) { note = Do(d, def, row, "g", hits[0].ID, match, access); return true; }
                def.Groups = hits.Take(6).Select(Choice).ToList();
                def.Stage = 3;
                note = def.Question();
                return true;
            }
            // «زیر مجموعه» بدون انتخاب یعنی همان گروهی که پیشتر پیشنهاد شده
            if (def.IsProduct && sub && def.GroupId <= 0 && def.Stage != 5)
            {
                def.Groups = RankedChoices(def, match);
                def.Stage = 3;
                note = def.Question();
                return true;
            }
            // «زیر مجموعه» وقتی سرگروه از قبل انتخاب شده، یعنی تأیید
            if (sub && def.GroupId > 0) yes = true;
            if (yes && def.Stage == 5) { note = Do(d, def, row, "ng", 0, match, access); return true; }
            if (yes && def.Stage == 1) { note = Do(d, def, row, "y", 0, match, access); return true; }
            return false;
        }

        /// <summary>
        /// Reuses the choices already offered, so the list the user saw stays stable; only when
        /// there are none is a new ranking made.
        /// </summary>
        static List<AiChoice> RankedChoices(AiDefinition def, clsAiMatch match)
        {
            if (def.Groups.Count > 0) return def.Groups;
            return match.RankGroups(def.Name, 6).Select(Choice).ToList();
        }

        /// <summary>
        /// Applies a dialog verb: "n" refuses, "m" creates as a main code, "g" creates under
        /// groupId, "ng" creates the wanted group and then the item, and anything else is the
        /// default path. Returns the message for the user.
        /// </summary>
        public static string Do(AiDraft d, AiDefinition def, AiDraftRow row, string verb, long groupId, clsAiMatch match, AccessCheck access)
        {
            switch (verb)
            {
                case "n":
                    def.Stage = 4;
                    return (def.IsProduct ? "کالای «" : "شخص «") + def.Name + "» تعریف نشد؛ خودتان از فهرست انتخاب کنید یا در فرم تعریف کنید.";
                case "m":
                    def.GroupId = 0;
                    return Create(d, def, row, 0, match, access);
                case "g":
                {
                    // The group name comes from the offered choices, or else is looked up among
                    // product groups or in the customers table. An unknown id creates nothing.
                    var chosen = def.Groups.FirstOrDefault(x => x.Id == groupId);
                    var gName = chosen != null ? chosen.Title : (def.IsProduct
                        ? match.AllGroups().Where(x => x.ID == groupId).Select(x => x.Title).FirstOrDefault()
                        : Db.Read(db => db.TblCustomers.Where(c => c.CustomerID == groupId).Select(c => c.CustomerName).FirstOrDefault()));
                    if (string.IsNullOrEmpty(gName)) return "این سرگروه پیدا نشد.";
                    def.GroupId = groupId;
                    def.GroupName = gName.Trim();
                    return Create(d, def, row, groupId, match, access);
                }
                case "ng":
                {
                    var newGroup = def.WantedGroup;
                    // Permission is checked before the group is created, so a denied user leaves
                    // no orphan group behind.
                    if (access == null || !access.Can(def.IsProduct ? "def.product.open" : "def.customer.open"))
                        return "دسترسی تعریف " + (def.IsProduct ? "کالا" : "شخص") + " برای شما داده نشده است.";
                    // An existing group whose cleaned title equals the wanted name is reused
                    // instead of creating a duplicate.
                    var exists = FindGroups(def.IsProduct, newGroup, match).FirstOrDefault(h => Clean(h.Title) == newGroup);
                    if (exists != null)
                    {
                        def.GroupId = exists.ID;
                        def.GroupName = exists.Title.Trim();
                        def.WantedGroup = "";
                        return Create(d, def, row, exists.ID, match, access);
                    }
                    try
                    {
                        // A product group is created as a product with parent 0 (a main code); a
                        // person group is a person with no parent. Its code is read back, it is
                        // registered in the matcher so later searches see it, and the made ids are
                        // kept for Tree.
                        var gid = def.IsProduct ? CreateProduct(newGroup, 0) : CreatePerson(newGroup, "", "", 0);
                        // کدی که به کاربر نشان داده می\u200Cشود از همان رکورد ثبت\u200Cشده خوانده می\u200Cشود
                        var gCode = def.IsProduct
                            ? Db.Read(db => db.TblProducts.Where(p => p.ProductID == gid).Select(p => p.ProductCod).FirstOrDefault())
                            : Db.Read(db => db.TblCustomers.Where(c => c.CustomerID == gid).Select(c => c.CustomerCod).FirstOrDefault());
                        if (def.IsProduct) match.AddProduct(gid, gCode, newGroup, 0, true);
                        else match.AddPerson(gid, gCode, newGroup);
                        clsAuditLog.Write("ثبت", "دستیار هوشمند", gid.ToString(CultureInfo.InvariantCulture),
                                          "تعریف " + (def.IsProduct ? "سرگروه کالا" : "گروه اشخاص") + " «" + newGroup + "» (جمله: «" + d.Heard + "»)");
                        def.GroupId = gid;
                        def.GroupName = newGroup;
                        def.WantedGroup = "";
                        def.MadeGroupId = gid;
                        def.MadeGroupCode = gCode;
                        // Reports the group creation and the item's own result in a single
                        // message.
                        return (def.IsProduct ? "سرگروه" : "گروه") + " «" + newGroup + "» تعریف شد (کد " + gCode + "). "
                               + Create(d, def, row, gid, match, access);
                    }
                    catch (Exception err)
                    {
                        clsErrorLog.Write(err, "تعریف سرگروه توسط دستیار");
                        return "تعریف انجام نشد: " + err.Message;
                    }
                }
                default:
                    // A product must have a group, so the user is asked at stage 2. Persons are
                    // created even without a group.
                    if (def.IsProduct && def.GroupId <= 0)
                    {
                        // سرگروه کالا اجباری است؛ آنچه در همین جمله نیامده از بین همان نزدیک\u200Cترها انتخاب می\u200Cشود
                        def.Groups = RankedChoices(def, match);
                        def.Stage = 2;
                        return def.Question();
                    }
                    return Create(d, def, row, def.GroupId, match, access);
            }
        }

        /// <summary>
        /// Creates the record for the definition, fills it into the draft and returns the message.
        /// Permission is required, and any failure is logged and returned as text rather than
        /// thrown.
        /// </summary>
        static string Create(AiDraft d, AiDefinition def, AiDraftRow row, long parent, clsAiMatch match, AccessCheck access)
        {
            var right = def.IsProduct ? "def.product.open" : "def.customer.open";
            if (access == null || !access.Can(right))
                return "دسترسی تعریف " + (def.IsProduct ? "کالا" : "شخص") + " برای شما داده نشده است.";
            try
            {
                if (def.IsProduct)
                {
                    // After saving, the code is read back and the row is resolved. Define is
                    // cleared so Current moves on to the next open item. The product is registered
                    // in the matcher as main when the parent is 0, then prices are refilled and
                    // the audit is written.
                    var id = CreateProduct(def.Name, parent, def.Model, def.Quantity, def.Price, def.Fields);
                    var code = Db.Read(db => db.TblProducts.Where(p => p.ProductID == id).Select(p => p.ProductCod).FirstOrDefault());
                    def.NewId = id;
                    def.NewCode = code;
                    clsAiDrafts.SetProduct(row, id, def.Name);
                    row.Define = null;
                    match.AddProduct(id, code, def.Name, parent, parent == 0);
                    clsAiDrafts.FillPrices(d);
                    clsAuditLog.Write("ثبت", "دستیار هوشمند", id.ToString(CultureInfo.InvariantCulture),
                                      "تعریف کالا «" + def.Name + "»" + (parent == 0 ? " (سرگروه)" : " زیر «" + def.GroupName + "»") + " (جمله: «" + d.Heard + "»)");
                    var detail = def.Detail();
                    return "کالای «" + def.Name + "» " + (parent == 0 ? "به عنوان سرگروه (کد اصلی)" : "زیر سرگروه «" + def.GroupName + "»") + " تعریف شد (کد " + code + (detail.Length > 0 ? "؛ " + detail : "") + ").";
                }
                // The person path mirrors the product path: PartyDefine is cleared and the opening
                // balance is reported with invariant grouping, debit first.
                var newId = CreatePerson(def.Name, def.Mobile, def.Identity, parent, def.OpeningDebit, def.OpeningCredit, def.Fields);
                var newCode = Db.Read(db => db.TblCustomers.Where(c => c.CustomerID == newId).Select(c => c.CustomerCod).FirstOrDefault());
                def.NewId = newId;
                def.NewCode = newCode;
                clsAiDrafts.SetParty(d, newId, def.Name);
                d.PartyDefine = null;
                match.AddPerson(newId, newCode, def.Name);
                clsAiDrafts.FillPrices(d);
                clsAuditLog.Write("ثبت", "دستیار هوشمند", newId.ToString(CultureInfo.InvariantCulture),
                                  "تعریف شخص «" + def.Name + "»" + (parent > 0 ? " زیر «" + def.GroupName + "»" : "") + " (جمله: «" + d.Heard + "»)");
                var opening = def.OpeningDebit > 0 ? "؛ مانده اول دوره " + def.OpeningDebit.ToString("#,##0.##", CultureInfo.InvariantCulture) + " بدهکار"
                              : def.OpeningCredit > 0 ? "؛ مانده اول دوره " + def.OpeningCredit.ToString("#,##0.##", CultureInfo.InvariantCulture) + " بستانکار" : "";
                return "شخص «" + def.Name + "»" + (parent > 0 ? " زیر «" + def.GroupName + "»" : "") + " تعریف شد (کد " + newCode + opening + ").";
            }
            catch (Exception err)
            {
                // Errors are logged with the kind of record and returned as a message.
                clsErrorLog.Write(err, "تعریف " + (def.IsProduct ? "کالا" : "شخص") + " توسط دستیار");
                return "تعریف انجام نشد: " + err.Message;
            }
        }

        /// <summary>
        /// Builds a single new import row that carries only the name and the parent group id.
        /// </summary>
        static ImportRow NewRow(string name, long groupId) => new ImportRow
        {
            State = ImportRowState.New, GroupName = "", GroupId = groupId,
            Values = { ["name"] = name }
        };

        /// <summary>
        /// Saves one person through the import pipeline on the UI thread, and throws if no saved id
        /// comes back.
        /// </summary>
        static long CreatePerson(string name, string mobile, string identity, long parent,
                                 decimal openingDebit = 0, decimal openingCredit = 0,
                                 Dictionary<string, string> extra = null)
        {
            return clsAiBot.OnUi(() =>
            {
                EnsureIdle();
                HealIdentity("TblCustomer");
                var opt = new ImportOptions
                {
                    Target = ImportTarget.Customer, CreateMissingGroups = false, CreateMissingLookups = false
                };
                // The first identity id is used, or 1 when the table is empty.
                opt.IdentityId = Db.Read(db => db.tblIdentities.OrderBy(i => i.IdentityID).Select(i => (int?)i.IdentityID).FirstOrDefault()) ?? 1;
                opt.AccTypeId = 1;
                opt.CustomerType = 0;
                var row = NewRow(name, parent);
                // Mobile and identity are set only when given. A debit opening balance takes
                // priority over credit, formatted invariantly with up to 2 decimals.
                if (!string.IsNullOrEmpty(mobile)) row.Values["mob"] = mobile;
                if (!string.IsNullOrEmpty(identity)) row.Values["identity"] = identity;
                // مانده اول دوره همان مبلغ باقیمانده صورت\u200Cحساب است؛ یک بار ثبت می\u200Cشود و ثابت می\u200Cماند
                if (openingDebit > 0) row.Values["debit"] = openingDebit.ToString("0.##", CultureInfo.InvariantCulture);
                else if (openingCredit > 0) row.Values["credit"] = openingCredit.ToString("0.##", CultureInfo.InvariantCulture);
                // Extra fields from the sentence are copied onto the row before the import runs.
                var fields = ApplyFields(row, extra, ImportTarget.Customer);
                if (clsExcelImport.Run(opt, fields, new List<ImportRow> { row }, null) == null || row.SavedId <= 0)
                    throw new InvalidOperationException("شخص ذخیره نشد (جزئیات خطا در لاگ برنامه).");
                return row.SavedId;
            });
        }

        /// <summary>فیلدهای تکمیلی که در همان جمله گفته شده‌اند؛ «گروه» یعنی نام پدر و برای آن تعریف خودکار می‌ساخت</summary>
        static List<ImportField> ApplyFields(ImportRow row, Dictionary<string, string> extra, ImportTarget target)
        {
            // Copies extra values onto the row except name, code, group and blank values. Custom
            // field definitions are loaded only when some key starts with "cf:".
            var custom = new List<ImportField>();
            if (extra == null || extra.Count == 0) return custom;
            foreach (var kv in extra)
                if (kv.Key != "name" && kv.Key != "code" && kv.Key != "group" && !string.IsNullOrWhiteSpace(kv.Value))
                    row.Values[kv.Key] = kv.Value;
            if (extra.Keys.Any(k => k.StartsWith("cf:", StringComparison.Ordinal)))
                custom = clsExcelImport.Fields(target).Where(x => x.CustomField != null).ToList();
            return custom;
        }

        /// <summary>
        /// Saves one product through the import pipeline on the UI thread and returns its id.
        /// Throws when no unit exists or the import returns null.
        /// </summary>
        static long CreateProduct(string name, long parent, string model = "", decimal quantity = 0, decimal price = 0,
                                  Dictionary<string, string> extra = null)
        {
            return clsAiBot.OnUi(() =>
            {
                EnsureIdle();
                HealIdentity("TblProduct");
                var unit = Db.Read(db => db.TblUnits.OrderBy(u => u.UnitID).Select(u => (int?)u.UnitID).FirstOrDefault());
                if (!unit.HasValue)
                    throw new InvalidOperationException("واحد کالا تعریف نشده است؛ ابتدا یک واحد (مثلا عدد) تعریف کنید.");
                // A main code (parent 0) is passed as NewGroupName, and no row is imported; items
                // with a parent are imported as the single row.
                var opt = new ImportOptions
                {
                    Target = ImportTarget.Product, ParentId = parent,
                    NewGroupName = parent == 0 ? name : null,
                    CreateMissingGroups = false, CreateMissingLookups = false, ProductTypeId = 1,
                    UnitId = unit.Value,
                    RepositoryId = Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID).Select(r => (int?)r.RepositoryID).FirstOrDefault()) ?? 1
                };
                var rows = new List<ImportRow>();
                var row = NewRow(name, parent);
                // The model goes into serial, and the opening price is set only together with a
                // positive opening quantity.
                if (!string.IsNullOrEmpty(model)) row.Values["serial"] = model;
                if (quantity > 0) { row.Values["openqty"] = quantity.ToString(CultureInfo.InvariantCulture); if (price > 0) row.Values["openprice"] = price.ToString(CultureInfo.InvariantCulture); }
                var custom = ApplyFields(row, extra, ImportTarget.Product);
                // Lookup creation is enabled only when unit or factory values were spoken.
                if (extra != null && (extra.ContainsKey("unit1") || extra.ContainsKey("unit2") || extra.ContainsKey("unit3") || extra.ContainsKey("factory")))
                    opt.CreateMissingLookups = true;
                if (parent > 0) rows.Add(row);
                if (clsExcelImport.Run(opt, custom, rows, null) == null)
                    throw new InvalidOperationException("کالا ذخیره نشد (جزئیات خطا در لاگ برنامه).");
                // For a main code, the id is found as the newest main-level product with this
                // exact name and the Recycle flag equal to 1.
                if (parent > 0) return row.SavedId;
                const byte exist = 1;
                return Db.Read(db => db.TblProducts.Where(p => p.Recycle == exist && p.ParentID == 0 && p.ProductName == name)
                                    .OrderByDescending(p => p.ProductID).Select(p => p.ProductID).FirstOrDefault());
            });
        }

        /// <summary>
        /// Throws while Db reports pending changes, so creation does not run in the middle of
        /// another save.
        /// </summary>
        static void EnsureIdle()
        {
            if (Db.HasPendingChanges())
                throw new InvalidOperationException("الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره جواب بدهید.");
        }

        /// <summary>شناسه حذف شده اگر دوباره استفاده نشود، حساب\u200Cِ گره و فاکتور درست نمی\u200Cماند</summary>
        internal static void HealIdentity(params string[] tables)
        {
            // Runs DBCC CHECKIDENT on each named dbo table, doubling single quotes in the name.
            // Each failure is logged on its own, and the loop continues with the next table.
            foreach (var t in tables)
            {
                try
                {
                    using (var db = Db.NewContext())
                        db.ExecuteCommand("DBCC CHECKIDENT ('dbo." + (t ?? "").Replace("'", "''") + "') WITH NO_INFOMSGS");
                }
                catch (Exception err) { clsErrorLog.Write(err, "اصلاح شمارنده شناسه " + t); }
            }
        }
    }
}
