/*
 * Keeps one shared registry of sentence processors keyed by their type name and routes build
 * requests to them. Build returns null until Initialize has registered the default
 * SentenceProcessor. Each build clears the chosen processor first, since processors are reused
 * across calls.
 */
using System;
using System.Collections.Generic;

namespace TextInterpretor
{
    public class StringParser : Singleton<StringParser>
    {
        protected Dictionary<string, SentenceProcessor> dicSentenceProcessors = new Dictionary<string, SentenceProcessor>();
        protected string strDefaultProcessorKey = string.Empty;

        public StringParser() {}

        public override void Initialize()
        {
            // DontDestroyOnLoad keeps this object alive across scene loads once the singleton
            // instance exists.
            if (Singleton<StringParser>.instance != null)
                UnityEngine.Object.DontDestroyOnLoad(this);
            InitDefaultSentenceProcessor();
        }

        public virtual bool InitDefaultSentenceProcessor()
        {
            strDefaultProcessorKey = typeof(SentenceProcessor).ToString();
            if (string.IsNullOrEmpty(strDefaultProcessorKey))
                return false;

            return RegisterSentenceProcessor<SentenceProcessor>();
        }

        /// <summary>
        /// Registering the same type again replaces its entry with a freshly initialized instance;
        /// T must derive from SentenceProcessor or false is returned.
        /// </summary>
        public virtual bool RegisterSentenceProcessor<T>() where T : new()
        {
            string strClassKey = typeof(T).ToString();
            if (dicSentenceProcessors.ContainsKey(typeof(T).ToString()))
                dicSentenceProcessors.Remove(strClassKey);

            SentenceProcessor kTemp = new T() as SentenceProcessor;
            if (kTemp == null)
                return false;

            kTemp.OnInitialize();
            dicSentenceProcessors.Add(strClassKey, kTemp);
            return true;
        }

        public static string Build(string strConstrueLine, params object[] args)
        {
            return BuildFromSelectProcessor(instance.strDefaultProcessorKey, strConstrueLine, args);
        }

        public static string BuildFromSelectProcessor(string strProcessorKey, string strConstrueLine, params object[] args)
        {
            SentenceProcessor tProcessor = instance.GetSentenceProcessor(strProcessorKey);
            // An unknown key gives null, unlike Build on a line without commands, which returns
            // the line.
            if (tProcessor == null)
                return null;
            tProcessor.Clear();

            return tProcessor.Build(strConstrueLine, args);
        }

        public SentenceProcessor GetDefaultSentenceProcessor()
        {
            return GetSentenceProcessor(strDefaultProcessorKey);
        }

        public string GetDefaultSentenceProcessorKey()
        {
            return strDefaultProcessorKey;
        }

        public SentenceProcessor GetSentenceProcessor(string strProcessorKey)
        {
            SentenceProcessor tSentenceProcessor = null;
            // Dictionary lookup; a null key throws ArgumentNullException instead of returning
            // null.
            if (!dicSentenceProcessors.TryGetValue(strProcessorKey, out tSentenceProcessor))
                return null;
            return tSentenceProcessor;
        }
    }

}
