/*
 * xUnit checks on the spinning engine and case mapping. Each test feeds a literal input and
 * asserts the exact output: random and first-option spins, deep spins written in custom syntax,
 * word density, RTF word analysis and case transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalvoDex;
using TalvoDex.Spinning;
using Xunit;

namespace TalvoDex.Tests
{
    public class EngineTests
    {
        [Fact]
        public void RandomSpinResolvesNestedSpinsAndTags()
        {
            var tags = new Dictionary<string, string> { { "city", "Paris" } };
            var seen = new HashSet<string>();
            // The fixed seed makes the run repeatable; the final assertion needs all four outcomes
            // to appear within the 60 rounds.
            var rand = new Random(7);
            for (int i = 0; i < 60; i++)
            {
                string spun = SpinEngine.GenerateSpunContent("I {like|love {big|small} cats|hate} #city#.", false, rand, tags, SpinType.Random);
                Assert.DoesNotContain("{", spun);
                Assert.DoesNotContain("|", spun);
                Assert.EndsWith("Paris.", spun);
                seen.Add(spun);
            }
            // The outer group has three options and "love {big|small} cats" has two inner ones, so
            // 1 + 2 + 1 gives exactly four distinct results.
            Assert.Equal(new[] { "I hate Paris.", "I like Paris.", "I love big cats Paris.", "I love small cats Paris." }, seen.OrderBy(s => s).ToArray());
        }

        [Fact]
        public void OriginalOfASpinKeepsEachFirstOption()
        {
            // Only each group's first option is kept, so the nested group inside the unchosen
            // "fast" option disappears entirely.
            Assert.Equal("The quick dog runs.", SpinEngine.GetOriginalFromSpin("The {quick|fast {rapid|swift}} {dog|hound} runs.", false));
        }

        [Fact]
        public void DeepSpinKeepsSyntaxUpToTheProfileDepthAndResolvesDeeperSpins()
        {
            var syntax = new List<SpinSyntax> { new SpinSyntax("[", "~", "]"), new SpinSyntax("<", "/", ">") };
            // Depth 1 keeps only the outer group, written in the first syntax, and resolves the
            // inner one at random; depth 0 keeps both, each level in its own syntax.
            string spun = SpinEngine.GenerateSpunContent("{a|b {c|d}}", false, new Random(1), 1, null, syntax);
            Assert.True(spun == "[a~b c]" || spun == "[a~b d]", spun);
            Assert.Equal("[a~b <c/d>]", SpinEngine.GenerateSpunContent("{a|b {c|d}}", false, new Random(1), 0, null, syntax));
        }

        [Fact]
        public void WordDensityIsTheShareOfAllWordsIgnoringCase()
        {
            Dictionary<string, float> density = SpinEngine.CalcWordDensity("Dog eats. The dog sleeps and a dog barks.", 3);
            // "Dog" and "dog" count together: three of nine words. "a" still counts toward the
            // nine but gets no key.
            Assert.Equal(3f / 9f, density["dog"], 3);
            Assert.False(density.ContainsKey("a"));
            Assert.Equal(1f / 3f, SpinEngine.CalcWordDensity("The dog barks", 3)["barks"], 3);
        }

        [Fact]
        public void RtfControlWordsAreNotTakenForWords()
        {
            var words = new List<string>();
            // The callback records each reported span and changes nothing (modLength 0), so only
            // "one" and "two" may come out, not "rtf1" or "par".
            SpinEngine.AnalyseDocumentContent("{\\rtf1 one\\par\n\\par two}", true, false, 8, null, null, null,
                (System.Text.StringBuilder content, bool isRtf, int start, int end, out int modLength, int depth) => { words.Add(content.ToString(start, end - start)); modLength = 0; }, null);
            Assert.Equal(new[] { "one", "two" }, words.ToArray());
        }

        [Fact]
        public void CaseMappingFollowsTheModelWord()
        {
            // The first argument's casing (capitalised, all upper, all lower) is applied to the
            // second word's letters.
            Assert.Equal("Quick", CaseTools.Map("Fast", "quick"));
            Assert.Equal("QUICK", CaseTools.Map("FAST", "quick"));
            Assert.Equal("quick", CaseTools.Map("fast", "Quick"));
        }
    }
}
