using System;
using System.Linq;
using System.Reflection;

namespace Fennovik.Mobile.General {
    /// <content>The static EnumHelper class provides a helper method to retrieve all the names from an enumeration type.</content>
    public static class EnumHelper {

        /// <summary>Gets the names, which belong to the enumeration type.</summary>
        /// <param name="enumType">Represents the type of which you wish the names to be retrieved.</param>
        /// <returns>An array of strings containing all the enumeration names associated with the specified enumeration.</returns>
        public static string[] GetNames(Type enumType) {
            // Only public static fields are returned, which for an enum are its named members in
            // declaration order.
            var fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
            var result = fields.Select(f => f.Name);
            return result.ToArray();
        }

        /// <summary>Gets the enumeration, which belong the the enumeration type based on the string value.</summary>
        /// <typeparam name="T">The type of the enum.</typeparam>
        /// <param name="value">The value which must be converted into an enumeration member.</param>
        /// <returns>Returns an enumeration value.</returns>
        public static T ToEnum<T>(string value) {
            // Matching ignores case. An unknown name makes Enum.Parse throw.
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
