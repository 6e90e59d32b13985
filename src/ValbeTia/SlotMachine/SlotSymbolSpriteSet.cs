/*
 * Holds inspector-assigned sprites for each slot symbol and looks them up by a numeric code
 * string. The code is the suffix of each field name: "101"–"105", "201"–"205" and "1"–"5".
 * GetSprite and GetSpriteList both build the lookup on first use and reuse it afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    [Serializable]
    public class SlotSymbolSpriteSet
    {
        public Sprite symA_101;
        public Sprite symK_102;
        public Sprite symQ_103;
        public Sprite symJ_104;
        public Sprite sym10_105;

        public Sprite symI_201;
        public Sprite symII_202;
        public Sprite symIII_203;
        public Sprite symIV_204;
        public Sprite symV_205;

        public Sprite symWild_1;
        public Sprite symFree_2;
        public Sprite symBonus_3;
        public Sprite symExtraWild_4;
        public Sprite symJackpot_5;

        /// <summary>
        /// Built lazily and then cached. A sprite field reassigned after the first lookup is not
        /// seen by later calls.
        /// </summary>
        Dictionary<string, Sprite> spriteDictionary;

        /// <summary>
        /// Keys must stay unique, because Dictionary.Add throws on a duplicate key. Unassigned
        /// fields are still added, with null values.
        /// </summary>
        void ConstructDictionary()
        {
            var dictionary = new Dictionary<string, Sprite>();
            dictionary.Add("101", symA_101);
            dictionary.Add("102", symK_102);
            dictionary.Add("103", symQ_103);
            dictionary.Add("104", symJ_104);
            dictionary.Add("105", sym10_105);

            dictionary.Add("201", symI_201);
            dictionary.Add("202", symII_202);
            dictionary.Add("203", symIII_203);
            dictionary.Add("204", symIV_204);
            dictionary.Add("205", symV_205);

            dictionary.Add("1", symWild_1);
            dictionary.Add("2", symFree_2);
            dictionary.Add("3", symBonus_3);
            dictionary.Add("4", symExtraWild_4);
            dictionary.Add("5", symJackpot_5);

            spriteDictionary = dictionary;
        }

        /// <summary>
        /// Copies the cached values and skips nulls, so unassigned symbols are left out. With 15
        /// keys and 2 unassigned fields, the list holds 13 sprites.
        /// </summary>
        public List<Sprite> GetSpriteList()
        {
            if (spriteDictionary == null) ConstructDictionary();

            Sprite[] sprites = new Sprite[spriteDictionary.Count];
            spriteDictionary.Values.CopyTo(sprites, 0);

            List<Sprite> result = new List<Sprite>();
            foreach (Sprite s in sprites)
                if (s != null) 
                    result.Add(s);

            return result;
        }

        /// <summary>
        /// An unknown key logs a message and returns null rather than throwing. A null key makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public Sprite GetSprite(string spriteKey)
        {
            if (spriteDictionary == null) ConstructDictionary();

            if (spriteDictionary.ContainsKey(spriteKey))
                return spriteDictionary[spriteKey];
            else
            {
                Debug.Log("the spritekey: " + spriteKey + " is not defined in the sprite list");
                return null;
            }
        }
    }
}
