/*
 * Registers LDSentenceProcessor, keyed by its type name, as the default sentence processor. The
 * static Format hides the base one and registers this parser's classes on first use before
 * building the string.
 */
using UnityEngine;

namespace TextInterpretor
{
    public class LDStringParser : StringParser
    {
        public override bool InitDefaultSentenceProcessor()
        {
            strDefaultProcessorKey = typeof(LDSentenceProcessor).ToString();
            if (string.IsNullOrEmpty(strDefaultProcessorKey)) return false;

            return RegisterSentenceProcessor<LDSentenceProcessor>();
        }

        new static public string Format(string strConstrueLine, params object[] args)
        {
            if (_instance == null) RegisterClasses(typeof(LDStringParser));
            return StringParser.Build(strConstrueLine, args);
        }
    }
}
