using System;
using System.Collections;

namespace Nexus.TPI {

    /// <summary>
    /// Symbol class stores a name and a numeric value
    /// </summary>
    public class Symbol {

        public string Name;
        public Number Value;

        public Symbol(string symbolName, Number symbolValue) {
            this.Name = symbolName;
            this.Value = symbolValue;
        }

        /// <summary>
        /// Two symbols are equal when their names match; Value plays no part, so IndexOf, Contains
        /// and Remove find a symbol by name alone.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is Symbol) {
                if (Name.Equals(((Symbol)obj).Name)) {
                    return true;
                }
                return false;
            } else {
                return base.Equals (obj);
            }
        }

        public override int GetHashCode() {
            return Name.GetHashCode();
        }

        /// <summary>
        /// Returns the symbol Name
        /// </summary>
        public override string ToString() {
            return Name;
        }
    }

    /// <summary>
    /// A symbol table.  This is a collection of symbols which store register
    /// names and values.
    /// </summary>

    public class SymbolTable : System.Collections.CollectionBase
    {

        public string Name;

        /// <summary>
        /// How many times this symbol table has been used.
        /// </summary>
        public long Occurences = 0;

        /// <summary>
        /// The only constructor
        /// </summary>
        /// <param name="tableName">The name of the symbol table (e.g. the driver)</param>
        public SymbolTable(string tableName) {
            this.Name = tableName;
        }

        /// <summary>
        /// Does at least one symbol have a value equal to value ?
        /// </summary>
        /// <param name="value">The value to search for</param>
        /// <returns>True if any symbols match</returns>
        public bool IsNumberMatch(Number value) {
            // Matching uses Number.Equals, so bits under a don't-care mask on either side are left
            // out of the comparison.
            foreach(Symbol s in this.List) {
                if (s.Value.Equals (value)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Return the name of the first value to match
        /// </summary>
        /// <param name="value">The number to search for</param>
        /// <returns>The name of the matching value</returns>
        public string GetNumberMatchString(Number value) {
            // Symbols are scanned in insertion order and the first match wins, so when several
            // values match, the earlier Add decides the name.
            foreach(Symbol s in this.List) {
                if (s.Value.Equals (value)) {
                    return s.Name;
                }
            }
            // No match yields an empty name rather than null; GetNumberMatchSymbol is the variant
            // that returns null.
            return "";
        }

        /// <summary>
        /// Return the first symbol with a value matching value
        /// </summary>
        /// <param name="value">The number to search for</param>
        /// <returns>The matching symbol</returns>
        public Symbol GetNumberMatchSymbol(Number value) {
            foreach(Symbol s in this.List) {
                if (s.Value.Equals (value)) {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Inhereted by CollectionBase
        /// </summary>
        public Symbol this[int index] {
            get {
                return (Symbol)this.List[index];
            }
            set {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// Inhereted by CollectionBase
        /// </summary>
        public int Add(Symbol value) {
            return this.List.Add(value);
        }

        /// <summary>
        /// Returns the index of value.  -1 if not found.  CollectionBase.
        /// </summary>
        public int IndexOf(Symbol value) {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// CollectionBase
        /// </summary>
        public void Insert(int index, Symbol value) {
            this.List.Insert(index, value);
        }

        /// <summary>
        /// CollectionBase
        /// </summary>
        public void Remove(Symbol value) {
            this.List.Remove(value);
        }

        /// <summary>
        /// CollectionBase
        /// </summary>
        public bool Contains(Symbol value) {
            return this.List.Contains(value);
        }

        /// <summary>
        /// CollectionBase calls this before every Add, Insert, Remove and indexer set. The check is
        /// on the exact type, so a subclass of Symbol is rejected too.
        /// </summary>
        protected override void OnValidate(Object value) {
            if (value.GetType() != typeof(Symbol)) {
                throw new ArgumentException("Value must be of type Symbol.", "value");
            }
        }
    }
}
