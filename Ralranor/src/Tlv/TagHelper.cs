using System;
using System.Collections;

namespace Ralranor.Tlv
{
    public class TagHelper
    {
        /// <summary>
        /// Returns the next byte array element from the given buffer
        /// </summary>
        /// <param name="buffer">The array to get the byte array from</param>
        /// <param name="offset">The offset to examine</param>
        /// <returns>The tag if found, otherwise null</returns>
        public static Tag GetNextTag(byte[] buffer, int offset)
        {
            return GetNextTag(buffer, ref offset);
        }

        /// <summary>
        /// Returns the next byte array element from the given buffer
        /// </summary>
        /// <param name="buffer">The array to get the byte array from</param>
        /// <param name="offset">The offset to examine</param>
        /// <returns>The tag if found, otherwise null</returns>
        public static Tag GetNextTag(byte[] buffer, ref int offset)
        {
            return GetNextTagEx(buffer, ref offset, 1, false);
        }

        public static Tag GetNextTagEx(byte[] buffer, int offset, int typeLength, bool derEncodedLength)
        {
            return GetNextTagEx(buffer, ref offset, typeLength, derEncodedLength);
        }

        /// <summary>
        /// Returns null without throwing when the buffer ends before a complete tag; offset is
        /// moved past the tag only on success.
        /// </summary>
        public static Tag GetNextTagEx(byte[] buffer, ref int offset, int typeLength, bool derEncodedLength)
        {
            if (buffer == null)
            {
                throw new System.ArgumentNullException("buffer", "Ungültige Daten");
            }
            if (offset < 0)
            {
                throw new System.ArgumentOutOfRangeException("Negativer Offset");
            }
            // Offset equal to the buffer length is allowed and simply yields null.
            if (offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("Ungültiger Offset");
            }
            if (typeLength <= 0)
            {
                throw new ArgumentOutOfRangeException("Ungültige Typenlänge");
            }

            bool success = true;
            Tag tag = null;

            // Needs room for the type and at least one length byte.
            success = success && !(offset + typeLength + 1 > buffer.Length);
            if (success)
            {
                byte[] type = ArrayEx.CopyRegion(buffer, offset, typeLength);
                uint dataLength = 0;
                int currentOffset = offset + typeLength;
                if (derEncodedLength)
                {
                    success = success && DataElementHelper.FromDEREncodedINT(buffer, ref currentOffset, out dataLength);
                }
                else
                {
                    // Reads the one-byte length and moves past it.
                    dataLength = buffer[currentOffset++];
                }
                // Rejects a tag whose stated length runs past the end of the buffer.
                success = success && !(currentOffset + dataLength > buffer.Length);
                if (success)
                {
                    // The tag keeps the same length encoding, so ToByteArray reproduces the input
                    // form.
                    tag = new Tag(type, ArrayEx.CopyRegion(buffer, currentOffset, (int)dataLength), derEncodedLength);
                    offset = currentOffset + (int)dataLength;
                }
            }

            return tag;
        }

        public static Tag GetNextTagVerifyType(byte[] buffer, int offset, byte type)
        {
            return GetNextTagVerifyTypeEx(buffer, ref offset, new byte[] {type}, false);
        }
        public static Tag GetNextTagVerifyType(byte[] buffer, ref int offset, byte type)
        {
            return GetNextTagVerifyTypeEx(buffer, ref offset, new byte[] {type}, false);
        }

        public static Tag GetNextTagVerifyTypeEx(byte[] buffer, int offset, byte[] type, bool derEncodedLength)
        {
            return GetNextTagVerifyTypeEx(buffer, ref offset, type, derEncodedLength);
        }
        /// <summary>
        /// Takes a single type byte; the offset advances only when the type matches.
        /// </summary>
        public static Tag GetNextTagVerifyTypeEx(byte[] buffer, ref int offset, byte type, bool derEncodedLength)
        {
            int currentOffset = offset;
            Tag tag = TagHelper.GetNextTagEx(buffer, ref currentOffset, 1, derEncodedLength);
            if (tag != null && tag.Type[0] == type)
            {
                offset = currentOffset;
                return tag;
            }
            return null;
        }

        /// <summary>
        /// The type length sets how many type bytes are read per tag.
        /// </summary>
        public static Tag GetNextTagVerifyTypeEx(byte[] buffer, ref int offset, byte[] type, bool derEncodedLength)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type", "Ungültiger Typ");
            }
            if (type.Length <= 0)
            {
                throw new ArgumentOutOfRangeException("Ungültige Typenlänge");
            }
            
            int currentOffset = offset;
            Tag tag = TagHelper.GetNextTagEx(buffer, ref currentOffset, type.Length, derEncodedLength);
            if (tag != null && ArrayEx.Compare(tag.Type, type))
            {
                offset = currentOffset;
                return tag;
            }
            return null;
        }

        /// <summary>
        /// Returns the next bytearrays from the given buffer
        /// </summary>
        /// <param name="buffer">Am Array to get the byte arrays from</param>
        /// <param name="offset">The offset to examine</param>
        /// <returns>The list of bytearrays</returns>
        public static Tag[] GetTags(byte[] buffer, ref int offset)
        {
            return GetTagsEx(buffer, ref offset, 1, false);
        }

        /// <summary>
        /// Reads tags until the first incomplete one; trailing bytes that do not form a tag are
        /// ignored, and offset stops before them.
        /// </summary>
        public static Tag[] GetTagsEx(byte[] buffer, ref int offset, int typeLength, bool derEncodedLength)
        {
            ArrayList tags = new ArrayList();
            while (true)
            {
                Tag tag = GetNextTagEx(buffer, ref offset, typeLength, derEncodedLength);
                if (tag == null)
                {
                    break;
                }
                tags.Add(tag);
            }
            return (Tag[])tags.ToArray(typeof(Tag));
        }

        /// <summary>
        /// All-or-nothing: returns every tag in the given order, or an empty array with offset
        /// unchanged if any is missing or differs.
        /// </summary>
        public static Tag[] GetTagsVerifyTypes(byte[] buffer, ref int offset, byte[] tagTypes)
        {
            if (tagTypes == null)
            {
                throw new ArgumentNullException("tagTypes", "Ungültige Typen");
            }

            ArrayList tags = new ArrayList();
            int currentOffset = offset;
            while (tags.Count < tagTypes.Length)
            {
                // Always one type byte and one length byte, regardless of the expected types.
                Tag tag = TagHelper.GetNextTag(buffer, ref currentOffset);
                if (tag == null)
                {
                    break;
                }
                if (!ArrayEx.Compare(tag.Type, new byte[] {tagTypes[tags.Count]}))
                {
                    break;
                }
                tags.Add(tag);
            }
            if (tags.Count == tagTypes.Length)
            {
                offset = currentOffset;
                return (Tag[])tags.ToArray(typeof(Tag));
            }
            return new Tag[] {};
        }

        public static Tag[] GetTagsVerifyTypesEx(byte[] buffer, int offset, byte[][] tagTypes, bool derEncodedLength)
        {
            return GetTagsVerifyTypesEx(buffer, ref offset, tagTypes, derEncodedLength);
        }
        public static Tag[] GetTagsVerifyTypesEx(byte[] buffer, ref int offset, byte[][] tagTypes, bool derEncodedLength)
        {
            if (tagTypes == null)
            {
                throw new ArgumentNullException("tagTypes", "Ungültige Typen");
            }

            ArrayList tags = new ArrayList();
            int currentOffset = offset;
            while (tags.Count < tagTypes.Length)
            {
                // A null entry throws only when reached; entries after a mismatch are not checked.
                if (tagTypes[tags.Count] == null)
                {
                    throw new ArgumentNullException("tagTypes", "Ungültiger Typ");
                }
                Tag tag = TagHelper.GetNextTagEx(buffer, ref currentOffset, tagTypes[tags.Count].Length, derEncodedLength);
                if (tag == null || !ArrayEx.Compare(tag.Type, tagTypes[tags.Count]))
                {
                    break;
                }
                tags.Add(tag);
            }
            if (tags.Count == tagTypes.Length)
            {
                offset = currentOffset;
                return (Tag[])tags.ToArray(typeof(Tag));
            }
            return new Tag[] {};
        }

        /// <summary>
        /// Search the given buffer for the first occurence of a bytearray tag having the given type
        /// </summary>
        /// <param name="buffer">The buffer to check</param>
        /// <param name="type">The type to find</param>
        /// <returns>The tag if found, otherwise null</returns>
        public static Tag FindFirstTag(byte[] buffer, byte type)
        {
            int offset = 0;
            return FindFirstTag(buffer, ref offset, type);
        }

        /// <summary>
        /// Search the given buffer for the first occurence of a bytearray tag having the given type
        /// </summary>
        /// <param name="buffer">The buffer to check</param>
        /// <param name="offset">The offset to examine</param>
        /// <param name="type">The type to find</param>
        /// <returns>The tag if found, otherwise null</returns>
        public static Tag FindFirstTag(byte[] buffer, ref int offset, byte type)
        {
            Tag tag = null;
            int currentOffset = offset;
            Tag currentTag = null;
            // Skips non-matching tags; stops at the first match or at the first incomplete tag.
            while (tag == null && (currentTag = GetNextTag(buffer, ref currentOffset)) != null)
            {
                if (ArrayEx.Compare(currentTag.Type, new byte[] {type}))
                {
                    tag = currentTag;
                }
            }
            if (tag != null)
            {
                // On a match the offset points just past the found tag; otherwise it stays
                // unchanged.
                offset = currentOffset;
            }

            return tag;

        }

        public static Tag FindFirstTagEx(byte[] buffer, byte[] type, bool derEncodedLength)
        {
            int offset = 0;
            return FindFirstTagEx(buffer, ref offset, type, derEncodedLength);
        }
        public static Tag FindFirstTagEx(byte[] buffer, ref int offset, byte[] type, bool derEncodedLength)
        {
            if (type == null)
            {
                throw new System.ArgumentNullException("type", "Ungültiger Typ");
            }
            Tag tag = null;
            int currentOffset = offset;
            Tag currentTag = null;
            while (tag == null && (currentTag = TagHelper.GetNextTagEx(buffer, ref currentOffset, type.Length, derEncodedLength)) != null)
            {
                if (ArrayEx.Compare(currentTag.Type, type))
                {
                    tag = currentTag;
                }
            }
            if (tag != null)
            {
                offset = currentOffset;
            }

            return tag;

        }

        /// <summary>
        /// Find all occurences of a bytearray tag having the given typ in a given byte array
        /// </summary>
        /// <param name="buffer">The buffer to search in</param>
        /// <param name="type">The type to find</param>
        /// <returns>An arraylist with Tags</returns>
        public static Tag[] FindAllTags(byte[] buffer, byte type)
        {
            int offset = 0;
            return FindAllTags(buffer, ref offset, type);
        }

        /// <summary>
        /// Find all occurences of a bytearray tag having the given typ in a given byte array
        /// </summary>
        /// <param name="buffer">The buffer to search in</param>
        /// <param name="offset">The offset to examine</param>
        /// <param name="type">The type to find</param>
        /// <returns>An anrraylist with Tags</returns>
        public static Tag[] FindAllTags(byte[] buffer, ref int offset, byte type)
        {
            ArrayList tags = new ArrayList();
            Tag tag = null;
            // Unlike FindFirstTag, offset is always advanced, to the end of the last complete tag.
            while ((tag = GetNextTag(buffer, ref offset)) != null)
            {
                if (tag != null)
                {
                    if (ArrayEx.Compare(tag.Type, new byte[] {type}))
                    {
                        tags.Add(tag);
                    }
                }
            }
            return (Tag[])tags.ToArray(typeof(Tag));
        }

        public static Tag[] FindAllTagsEx(byte[] buffer, byte[] type, bool derEncodedLength)
        {
            int offset = 0;
            return FindAllTagsEx(buffer, ref offset, type, derEncodedLength);
        }
        public static Tag[] FindAllTagsEx(byte[] buffer, ref int offset, byte[] type, bool derEncodedLength)
        {
            if (type == null)
            {
                throw new System.ArgumentNullException("type", "Ungültiger Typ");
            }
            ArrayList tags = new ArrayList();
            Tag tag = null;
            while ((tag = TagHelper.GetNextTagEx(buffer, ref offset, type.Length, derEncodedLength)) != null)
            {
                if (tag != null)
                {
                    if (ArrayEx.Compare(tag.Type, type))
                    {
                        tags.Add(tag);
                    }
                }
            }
            return (Tag[])tags.ToArray(typeof(Tag));
        }
    }
}
