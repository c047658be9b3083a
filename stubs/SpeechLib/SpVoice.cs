// Stand-in for the Windows speech engine (SAPI) classes, which these machines do not have.
// SpVoice "speaks" by writing each text it is given as one line to standard output; it offers
// one voice. The _VtblGap members only hold native COM slots and do nothing here.
namespace SpeechLib
{
    using System;
    using System.Collections;

    public class SpVoice : ISpeechVoice
    {
        public SpObjectToken Voice { get; set; }

        public int Speak(string Text, SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.SVSFDefault)
        {
            Console.WriteLine(Text);
            return 0;
        }

        public ISpeechObjectTokens GetVoices(string RequiredAttributes = "", string OptionalAttributes = "")
        {
            return new SpObjectTokens();
        }

        void ISpeechVoice._VtblGap1_1() { }
        void ISpeechVoice._VtblGap2_18() { }
        void ISpeechVoice._VtblGap3_4() { }
    }

    public class SpObjectToken
    {
    }

    class SpObjectTokens : ISpeechObjectTokens
    {
        readonly SpObjectToken[] tokens = { new SpObjectToken() };

        public SpObjectToken Item(int Index)
        {
            return tokens[Index];
        }

        public IEnumerator GetEnumerator()
        {
            return tokens.GetEnumerator();
        }

        void ISpeechObjectTokens._VtblGap1_1() { }
    }
}
