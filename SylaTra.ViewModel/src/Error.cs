/*
 * Holds an error code, a description and an acceptability flag as a value type whose equality
 * compares all three fields.
 */
using System;

namespace SylaTra.ViewModel
{
    public struct Error : IEquatable<Error>
    {
        /// <summary>
        /// This is the default value, with code 0, a null description and Acceptable false, so it
        /// equals any default-constructed Error.
        /// </summary>
        public static readonly Error Empty = new Error();

        public int ErrorCode { get; set; }

        public string ErrorDescription { get; set; }
        public bool Acceptable { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Error other
                && ErrorCode == other.ErrorCode
                && ErrorDescription == other.ErrorDescription
                && Acceptable == other.Acceptable;
        }

        public bool Equals(Error error) => this == error;

        /// <summary>
        /// Equals here resolves to object.Equals, which boxes both values and reaches the
        /// Equals(object) override above.
        /// </summary>
        public static bool operator ==(Error left, Error right) => Equals(left, right);

        public static bool operator !=(Error left, Error right) => !Equals(left, right);

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
