/*
 * Expands a template line by replacing command tokens with command handler output, optionally fed
 * by caller arguments. Build runs SplitProcessBlock, then OperationSplitCommands to make
 * CommandKey objects that carry their surrounding text, then AdjustValueOrder to map keys to
 * argument indices, then ProgressComposition to join and substitute. Keys and values are instance
 * state that Build appends to, so Clear must run between builds. OnInitialize must run first to
 * supply the command map used for every lookup.
 */
using System.Collections.Generic;
using System;

namespace TextInterpretor
{
    public class SentenceProcessor
    {
        /// <summary>
        /// Maps command characters to handlers; null until CreateCommandMap installs one.
        /// </summary>
        private CommandMap kCommandMap;
        private List<CommandKey> ltCommandKeys = new List<CommandKey>();
        private List<MatchValue> ltMatchValues = new List<MatchValue>();

        public SentenceProcessor() { }

        public virtual string Build(string strConstrueLine, params object[] arrValues)
        {
            // A line with no recognised command comes back unchanged and the arguments are
            // ignored.
            if (!OperationSplitCommands(strConstrueLine))
                return strConstrueLine;
            if (arrValues != null)
                foreach (object kValue in arrValues)
                    ltMatchValues.Add(new MatchValue(kValue));
            // Indices are assigned only after every value is added, because the free-index pool is
            // sized by the value count.
            AdjustValueOrder();
            return ProgressComposition(arrValues);
        }

        /// <summary>
        /// Joins key texts in order. After each append, every copy of that key's command text in
        /// the accumulated string becomes handler output, fed the key's argument or, lacking a
        /// usable index, the command text itself.
        /// </summary>
        public virtual string ProgressComposition(object[] arrValues)
        {
            string construeText = string.Empty;
            foreach (CommandKey tCommandKey in ltCommandKeys.ToArray())
            {
                if (tCommandKey == null)
                    continue;
                construeText += tCommandKey.strProcessText;
                construeText = construeText.Replace(tCommandKey.GetCommandText(),
                    tCommandKey.ExcuteCommand(tCommandKey.iValueOrder >= 0 && tCommandKey.kCommandHandler.bNeedArguments && tCommandKey.iValueOrder < ltMatchValues.Count ? arrValues[tCommandKey.iValueOrder] : tCommandKey.GetCommandText()));
            }
            return construeText;
        }

        /// <summary>
        /// Explicit indices are kept and taken out of the pool 0..n-1, and keys whose handler needs
        /// no argument get -1. Other argument-taking keys take leftover indices in order until the
        /// pool runs out. Example with three values: A (explicit 1), B and C (unset) leave pool {0,
        /// 2}, so B gets 0 and C gets 2.
        /// </summary>
        public virtual void AdjustValueOrder()
        {
            List<int> lstTempIndex = new List<int>();
            for (int i = 0; i < ltMatchValues.Count; i++)
                lstTempIndex.Add(i);

            foreach (CommandKey tCommandKey in ltCommandKeys.ToArray())
            {
                if (tCommandKey == null)
                    continue;

                if (tCommandKey.iValueOrder < 0 || !tCommandKey.kCommandHandler.bNeedArguments)
                    tCommandKey.iValueOrder = -1;
                else
                    lstTempIndex.Remove(tCommandKey.iValueOrder);
            }

            if (lstTempIndex.Count > 0)
            {
                for (int i = 0, ni = 0; i < ltCommandKeys.Count; i++)
                {
                    CommandKey kCommandKey = ltCommandKeys[i];
                    if (kCommandKey == null || kCommandKey.iValueOrder >= 0 || !kCommandKey.kCommandHandler.bNeedArguments)
                        continue;
                    kCommandKey.iValueOrder = lstTempIndex[ni++];
                    if (ni >= lstTempIndex.Count)
                        break;
                }
            }
        }

        /// <summary>
        /// Splits the line into plain-text and token blocks. A token is split symbol, registered
        /// command character, split symbol; or that opening plus the begin symbol, any text, the
        /// end symbol and a closing split symbol. iSplitSymbol tracks the pending opener. Example:
        /// "xxScSyy", with S the split symbol and c a command character, gives Substring(0, 2),
        /// Substring(2, 3) and Substring(5, 2).
        /// </summary>
        public virtual string[] SplitProcessBlock(string strConstrueLine)
        {
            if (string.IsNullOrEmpty(strConstrueLine) || !strConstrueLine.Contains(InterpretDefinition.chCommandSplitSymbol.ToString()))
                return new string[] { strConstrueLine };

            int iSplitSymbol = -1, iLastIndexOfSplitSymbol = 0;
            List<char> listChars = new List<char>(strConstrueLine.ToCharArray());
            List<string> listRetstring = new List<string>();

            for (int i = 0; i < listChars.Count; i++)
            {
                if (listChars[i] != InterpretDefinition.chCommandSplitSymbol)
                    continue;
                if (iSplitSymbol >= 0)
                {
                    char chTempSplitSymbol = listChars[i - 1];
                    if (chTempSplitSymbol == InterpretDefinition.chOptionalSplitEndSymbol)
                    {
                        string strCheckText = strConstrueLine.Substring(iSplitSymbol, i + 1 - iSplitSymbol);
                        // An option token only counts when the opener is followed by a command
                        // character and the begin symbol; otherwise the opener is dropped and this
                        // symbol does not become a new one.
                        if (kCommandMap.GetCommandHandler(strCheckText.Substring(1, 1)[0]) == null || strCheckText.Substring(2, 1)[0] != InterpretDefinition.chOptionalSplitBeginSymbol)
                        {
                            iSplitSymbol = -1;
                            continue;
                        }
                        // Preceding text is emitted only if non-empty, except before the first
                        // token, where an opener at index 0 yields an empty block.
                        if (iLastIndexOfSplitSymbol + 1 < iSplitSymbol || iLastIndexOfSplitSymbol == 0)
                            listRetstring.Add(strConstrueLine.
                                Substring(iLastIndexOfSplitSymbol + (iLastIndexOfSplitSymbol <= 0 ? 0 : 1),
                                iSplitSymbol - (iLastIndexOfSplitSymbol + (iLastIndexOfSplitSymbol <= 0 ? 0 : 1))));
                        listRetstring.Add(strCheckText);
                    }
                    else if (kCommandMap.GetCommandHandler(chTempSplitSymbol) != null && listChars[i - 2] == InterpretDefinition.chCommandSplitSymbol)
                    {
                        if (iLastIndexOfSplitSymbol + 1 < iSplitSymbol || iLastIndexOfSplitSymbol == 0)
                            listRetstring.Add(strConstrueLine.
                                Substring(iLastIndexOfSplitSymbol + (iLastIndexOfSplitSymbol <= 0 ? 0 : 1),
                                iSplitSymbol - (iLastIndexOfSplitSymbol + (iLastIndexOfSplitSymbol <= 0 ? 0 : 1))));
                        listRetstring.Add(strConstrueLine.Substring(iSplitSymbol, i + 1 - iSplitSymbol));
                    }
                    else
                    {
                        iSplitSymbol = i;
                        continue;
                    }
                    iSplitSymbol = -1;
                    iLastIndexOfSplitSymbol = i;
                }
                else iSplitSymbol = i;
            }
            // Adds trailing text; when no token closed in a line over one character long, this is
            // the whole line.
            if (iLastIndexOfSplitSymbol < listChars.Count - 1)
                listRetstring.Add(strConstrueLine.Substring(iLastIndexOfSplitSymbol + (iLastIndexOfSplitSymbol <= 0 ? 0 : 1), listChars.Count - (iLastIndexOfSplitSymbol + (iLastIndexOfSplitSymbol <= 0 ? 0 : 1))));

            return listRetstring.ToArray();
        }

        /// <summary>
        /// Folds plain text into keys: the latest text block is prefixed to the next key's text,
        /// and trailing text is appended to the last key. The reserved marker start value stops a
        /// prefix when no text came first. Example: blocks "Hi ", T1, " and ", T2, "!" give key
        /// texts "Hi "+T1 and " and "+T2+"!".
        /// </summary>
        public virtual bool OperationSplitCommands(string strConstrueLine)
        {
            string strCheckFirstStringKey = InterpretDefinition.strReservedKey_CheckFirst;
            List<string> lstProcessBlocks = new List<string>(SplitProcessBlock(strConstrueLine));
            foreach (string strProcessBlock in lstProcessBlocks.ToArray())
            {
                CommandKey tCommandKey = FindCommandKey(strProcessBlock);
                if (tCommandKey != null)
                {
                    if (strCheckFirstStringKey.Length > 0 && strCheckFirstStringKey != InterpretDefinition.strReservedKey_CheckFirst)
                        tCommandKey.strProcessText = tCommandKey.strProcessText.Insert(0, strCheckFirstStringKey);
                    strCheckFirstStringKey = string.Empty;
                    ltCommandKeys.Add(tCommandKey);
                }
                else strCheckFirstStringKey = strProcessBlock;
            }
            if (ltCommandKeys.Count > 0 && !string.IsNullOrEmpty(strCheckFirstStringKey))
                ltCommandKeys[ltCommandKeys.Count - 1].strProcessText += strCheckFirstStringKey;

            return ltCommandKeys.Count > 0;
        }


        /// <summary>
        /// Binds the character, token text and handler from kCommandMap, then parses options;
        /// FindOptionalKeys' result is ignored.
        /// </summary>
        public virtual CommandKey CreateCommandKey(string strProcessText, char chCommandCharacter)
        {
            CommandKey tCommandKey = new CommandKey();
            if (tCommandKey == null)
                return null;
            tCommandKey.chCommandCharacter = chCommandCharacter;
            tCommandKey.strProcessText = strProcessText;
            tCommandKey.kCommandHandler = kCommandMap.GetCommandHandler(chCommandCharacter);

            FindOptionalKeys(tCommandKey, strProcessText);
            return tCommandKey;
        }

        /// <summary>
        /// Plain text yields null; a key needs a piece that starts and ends with the split symbol
        /// and has a registered command character at index 1.
        /// </summary>
        public virtual CommandKey FindCommandKey(string strPieceOfText)
        {
            if (string.IsNullOrEmpty(strPieceOfText))
                return null;
            List<char> listChars = new List<char>(strPieceOfText.ToCharArray());
            List<char> listCharsSplitSymbol = listChars.FindAll(x => { return x == InterpretDefinition.chCommandSplitSymbol; });
            if (listCharsSplitSymbol.Count < 2)
                return null;
            if (listChars[0] != InterpretDefinition.chCommandSplitSymbol ||
                listChars[listChars.Count - 1] != InterpretDefinition.chCommandSplitSymbol)
                return null;
            if (listChars.Count > 6 && listChars[1] == InterpretDefinition.chOptionalSplitBeginSymbol && listChars[listChars.Count - 2] != InterpretDefinition.chOptionalSplitEndSymbol)
                return null;

            char chCommandCharacter = strPieceOfText.Substring(1, 1).ToCharArray()[0];
            if (kCommandMap.GetCommandHandler(chCommandCharacter) == null)                
                return null;
            
            return CreateCommandKey(strPieceOfText, chCommandCharacter);
        }

        /// <summary>
        /// Strips all split symbols and the command character and stores the rest as optional text
        /// even if parsing stops. Options are parsed only when that rest starts with the begin
        /// symbol and contains the end symbol: text up to the first end symbol, spaces removed, is
        /// split into options, each split at the sub-key symbol into key and value. Example: two
        /// options where only the first has a sub-key part add (first key, its value) and (second
        /// key, empty).
        /// </summary>
        public virtual bool FindOptionalKeys(CommandKey kCommandKey, string strPieceOfText)
        {
            if (string.IsNullOrEmpty(strPieceOfText))
                return false;
            strPieceOfText = strPieceOfText.Replace(InterpretDefinition.chCommandSplitSymbol.ToString(), string.Empty);
            if (strPieceOfText.Length <= 1)
                return false;
            strPieceOfText = strPieceOfText.Substring(1, strPieceOfText.Length - 1);
            kCommandKey.SetOptionalText(strPieceOfText);
            if (!strPieceOfText.Substring(0, 1).Contains(InterpretDefinition.chOptionalSplitBeginSymbol.ToString()))
                return false;
            if (!strPieceOfText.Contains(InterpretDefinition.chOptionalSplitEndSymbol.ToString()))
                return false;
            string strOptionalKeys = strPieceOfText.Substring(1).Split(InterpretDefinition.chOptionalSplitEndSymbol)[0];
            if (string.IsNullOrEmpty(strOptionalKeys))
                return false;

            if (strOptionalKeys.Contains(" "))
                strOptionalKeys = strOptionalKeys.Replace(" ", string.Empty);
            string[] arrOptionalKeys = strOptionalKeys.Split(InterpretDefinition.chOptionalSplitSymbol);
            foreach (string strOptionalKeyText in arrOptionalKeys)
            {
                string[] arrOptionalKeyData = strOptionalKeyText.Split(InterpretDefinition.chOptionalSplitSubKeySymbol);
                if (arrOptionalKeyData == null || arrOptionalKeyData.Length <= 0)
                    continue;
                kCommandKey.AddOptionalKey(arrOptionalKeyData[0], arrOptionalKeyData.Length <= 1 ? string.Empty : arrOptionalKeyData[1]);
            }

            return true;
        }

        /// <summary>
        /// Without this, a later Build would also emit the previous line's keys.
        /// </summary>
        public virtual void Clear()
        {
            ltCommandKeys.Clear();
            ltMatchValues.Clear();
        }
        
        public virtual void OnInitialize()
        {
            this.CreateCommandMap<CommandCollection>();
        }

        /// <summary>
        /// Adopts T only if it is a CommandMap, initializing it; otherwise the current map stays.
        /// </summary>
        public virtual void CreateCommandMap<T>() where T: new()
        {
            CommandMap kTemp = new T() as CommandMap;
            if (kTemp != null)
            {
                kCommandMap = kTemp;
                kCommandMap.OnInitialize();
            }
        }
	}
}
