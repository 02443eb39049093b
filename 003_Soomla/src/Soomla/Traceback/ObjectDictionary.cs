/*
 * Keeps string key-value pairs in a serializable list of ObjectKvp entries and exposes them to the
 * UnityDictionary base as UnityKeyValuePair items, converting between the two pair types on every
 * read and write.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Soomla.Traceback;

namespace Soomla.Traceback {
    [Serializable]
    public class ObjectDictionary : UnityDictionary <string> {

        public List<ObjectKvp> values;

        /// <summary>
        /// Each read first replaces a null values list with an empty one, then builds a fresh list
        /// of newly made pairs, so edits to the returned list never reach values.
        /// </summary>
        protected override List<UnityKeyValuePair<string, string>> KeyValuePairs {
            get {
                if (values == null) {
                    values = new List<ObjectKvp> ();
                }
                List<UnityKeyValuePair<string, string>> ukvps = new List<UnityKeyValuePair<string, string>> ();
                foreach(ObjectKvp okvp in values) {
                    ukvps.Add(ConvertOkvp(okvp));
                }
                return ukvps;
            }
            set {
                if (value == null) {
                    values = new List<ObjectKvp>();
                    return;
                }
                // Incoming pairs are appended after the existing entries without clearing them, so
                // repeated keys can pile up.
                foreach(UnityKeyValuePair<string, string> ukvp in value) {
                    values.Add(ConvertUkvp(ukvp));
                }
            }
        }

        public ObjectKvp ConvertUkvp(UnityKeyValuePair<string, string> ukvp) {
            return new ObjectKvp (ukvp.Key, ukvp.Value);
        }

        public UnityKeyValuePair<string, string> ConvertOkvp(ObjectKvp okvp ) {
            return new UnityKeyValuePair<string, string> (okvp.Key, okvp.Value);
        }

        protected override void SetKeyValuePair (string k, string v) {
            // A null v deletes an existing key, but a key that is not yet present is appended even
            // when v is null.
            int index = values.FindIndex(x => x.Key == k);
            if (index != -1) {
                if (v == null) {
                    values.RemoveAt(index);
                } else {
                    values[index] = new ObjectKvp(k, v);
                }
            } else {
                values.Add(new ObjectKvp(k, v));
            }
        }
    }
}
