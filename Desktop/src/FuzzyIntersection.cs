/*
 * Splits the values found across several collections into those present in every collection and
 * the rest, by counting each value's occurrences and comparing the count with the number of
 * collections. Do runs Frequency, then Process. Apply separately makes a target hold every
 * required value and only required or allowed ones.
 */
using System;
using System.Collections.Generic;

namespace Desktop {
    class FuzzyIntersection<T> {
        public class Result<Q> {
            public IList<Q> Intersection = new List<Q>();
            public IList<Q> Remainder    = new List<Q>();
        }

        /// <summary>
        /// With sets {a,b} and {a}, counts are a=2 and b=1 against 2 sets, so a goes to
        /// Intersection and b to Remainder.
        /// </summary>
        public static Result<T> Do(ICollection<ICollection<T>> sets) {
            Result<T>                     result = new Result<T>();
            IDictionary<T, int> histogram = Frequency(sets);

            Process(result, histogram, sets.Count);
            return result;
        }

        public static void Apply(ICollection<T> target, ICollection<T> mustAdd, ICollection<T> allowed) {
            foreach (T value in mustAdd) {
                if (!target.Contains(value)) {
                    target.Add(value);
                }
            }
            {
                // Removals are gathered first, since removing from target while enumerating it
                // breaks the enumeration.
                List<T> remove = new List<T>();
                foreach (T value in target) {
                    if (!mustAdd.Contains(value) && !allowed.Contains(value)) {
                        remove.Add(value);
                    }
                }
                foreach (T value in remove) {
                    target.Remove(value);
                }
            }
        }

        static void Process(Result<T> result, IDictionary<T, int> data, int count) {
            foreach (KeyValuePair<T, int> pair in data) {
                if (pair.Value == count) {
                    result.Intersection.Add(pair.Key);
                } else {
                    result.Remainder.Add(pair.Key);
                }
            }
        }

        static IDictionary<T, int> Frequency(ICollection<ICollection<T>> sets) {
            IDictionary<T, int> result = new Dictionary<T, int>();

            foreach (ICollection<T> set in sets) {
                // Every occurrence counts, so a value repeated within one collection can reach the
                // total without being in every collection.
                foreach (T obj in set) {
                    if (obj != null) {
                        if (result.ContainsKey(obj)) {
                            result[obj] = result[obj] + 1;
                        } else {
                            result[obj] = 1;
                        }
                    }
                }
            }
            return result;
        }
    }
}
