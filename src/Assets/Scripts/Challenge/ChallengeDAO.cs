/*
 * Builds the challenge list from an XML text asset. Read parses the text, then makes one challenge
 * for each "Challenge" element under the root. It picks the subclass from the type attribute and
 * lets the challenge read its own attributes. A parse error, or an exception while building the
 * list, is logged and the result is null rather than an exception, so callers get either a full
 * list or null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace PrireRel.Challenges
{
    public class ChallengeDAO
    {
        /// <summary>
        /// A null result comes either from TryRead failing to parse or from an exception caught
        /// around ReadChallenges.
        /// </summary>
        internal List<BaseChallenge> Read(TextAsset file)
        {
            XDocument xml = TryRead(file);
            if (xml != null)
            {
                try
                {
                    return ReadChallenges(xml);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }

            return null;
        }

        private List<BaseChallenge> ReadChallenges(XDocument xml)
        {
            List<BaseChallenge> challenges = new List<BaseChallenge>();
            var xRoot = xml.Root;
            var xChallenges = xRoot.Elements("Challenge");
            foreach (var xChallenge in xChallenges)
            {
                BaseChallenge challenge = Read(xChallenge);
                challenges.Add(challenge);
            }

            return challenges;
        }

        private BaseChallenge Read(XElement xChallenge)
        {
            // A missing type becomes "destination". That value matches no case below, so after a
            // log line it still gives a DestinationChallenge. The type string is stored on the
            // challenge exactly as read.
            string type = "destination";
            var xType = xChallenge.Attribute("type");
            if (xType != null)
            {
                type = xType.Value;
            }
            else
            {
                Debug.Log("Missing challenge type!");
            }
            BaseChallenge challenge = CreateChallengeObject(type);
            challenge.type = type;
            challenge.InitFromXML(xChallenge);

            return challenge;
        }

        private BaseChallenge CreateChallengeObject(string type)
        {
            // Both "distance" and any unrecognised type build a DestinationChallenge.
            switch (type)
            {
                case "overtake":
                    return new OvertakeChallenge();
                case "distance":
                    return new DestinationChallenge();
                case "coin":
                    return new CoinChallenge();
                case "beep":
                    return new HornChallenge();
                case "switchLane":
                    return new SwitchLaneChallenge();
                default:
                    Debug.Log("Strange challenge type: " + type);
                    return new DestinationChallenge();
            }
        }

        /// <summary>
        /// Returns null on any exception. That includes malformed XML and a null file, since
        /// reading text from a null reference throws and is caught here.
        /// </summary>
        public XDocument TryRead(TextAsset file)
        {
            XDocument xml = null;
            try
            {
                xml = XDocument.Parse(file.text);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return xml;
        }
    }
}
