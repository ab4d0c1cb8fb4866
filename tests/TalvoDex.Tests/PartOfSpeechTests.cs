/*
 * Checks PartOfSpeech's static tokenizer and tagger, registered from the NLP folder beside the
 * test binaries, as well as its tag comparison and the English names it gives tags.
 */
using System;
using System.IO;
using TalvoDex;
using Xunit;

namespace TalvoDex.Tests
{
    public class PartOfSpeechTests
    {
        [Fact]
        public void TagsASentenceThroughTheRegisteredTokenizerAndTagger()
        {
            string nlp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NLP");
            Assert.True(PartOfSpeech.RegisterTokenizer(nlp));
            Assert.True(PartOfSpeech.RegisterPOSTagger(nlp, nlp));
            // The contraction doesn't splits into does and n't, and the final full stop is a token
            // of its own.
            Assert.Equal(new[] { "The", "dog", "does", "n't", "bark", "." }, PartOfSpeech.TokenizeSentence("The dog doesn't bark."));
            Assert.Equal("NN", PartOfSpeech.POSTagFromSentence("dog", "The dog barks."));
            // A word absent from the sentence gets UNKNOWN_TOKEN, and a missing model folder makes
            // registration return false.
            Assert.Equal(PartOfSpeech.UNKNOWN_TOKEN, PartOfSpeech.POSTagFromSentence("cat", "The dog barks."));
            Assert.False(PartOfSpeech.RegisterTokenizer(Path.Combine(nlp, "missing")));
        }

        [Fact]
        public void TagMatchingFollowsTheFirstTagsCategory()
        {
            // ExtremelyLoose matches nns to NN despite case and plural; Full still tells NN from
            // NNS, yet counts PRP$ as PRP.
            Assert.True(PartOfSpeech.POSTagMatch("NN", "nns", PartOfSpeech.POSTagMatchType.ExtremelyLoose));
            Assert.False(PartOfSpeech.POSTagMatch("NN", "NNS", PartOfSpeech.POSTagMatchType.Full));
            Assert.True(PartOfSpeech.POSTagMatch("PRP", "PRP$", PartOfSpeech.POSTagMatchType.Full));
            Assert.False(PartOfSpeech.POSTagMatch("NN", "DT", PartOfSpeech.POSTagMatchType.Loose));
            Assert.False(PartOfSpeech.POSTagMatch("", "NN", PartOfSpeech.POSTagMatchType.None));
            Assert.Equal("UNKNOWN", PartOfSpeech.POSTagToEnglish(null));
            Assert.Equal("Noun, singular or mass", PartOfSpeech.POSTagToEnglish("NN"));
        }
    }
}
