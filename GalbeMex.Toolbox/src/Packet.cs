/*
 * Packs a network packet into a fixed 1024-byte buffer and reads it back. The layout is one ID
 * byte, the source and target GUIDs at 16 bytes each, a code byte, and then code-specific fields.
 * For Codes.Video these fields are the codec, X and Y bytes, so a video packet fills 1+16+16+1+3 =
 * 37 bytes and the rest stays zero. Serialize and Deserialize must keep the same field order for
 * the round trip to work.
 */
using System;

namespace GalbeMex.Toolbox
{
    public class Packet
    {
        /// <summary>
        /// Written as a single byte, so every code must stay within 0..255.
        /// </summary>
        public enum Codes
        {
            Video = 80,
        }

        public enum VideoCodecs
        {
            Raw = 0,
        }
        public byte ID;

        public Guid SourceGuid;
        public Guid TargetGuid;

        public Codes Code;

        public VideoCodecs Video_Codec;
        public byte Video_X;
        public byte Video_Y;
        public byte[] Video_Image;

        #region Serialize

        /// <summary>
        /// Each helper writes at argIndex and advances it through ref, so consecutive calls lay
        /// fields out back to back.
        /// </summary>
        private static void Serialize_Byte(byte[] argPacket, ref int argIndex, byte argData)
        {
            argPacket[argIndex++] = argData;
        }

        /// <summary>
        /// Little-endian: 0x1234 is written as 0x34 and then 0x12, taking two bytes.
        /// </summary>
        private static void Serialize_UInt16(byte[] argPacket, ref int argIndex, UInt16 argData)
        {
            argPacket[argIndex++] = (byte)argData;
            argPacket[argIndex++] = (byte)(argData >> 8);
        }

        private static void Serialize_Guid(byte[] argPacket, ref int argIndex, Guid argData)
        {
            // ToByteArray gives 16 bytes, and new Guid(byte[]) in Deserialize_Guid reads the same
            // order, so a GUID round-trips exactly.
            byte[] data = argData.ToByteArray();
            foreach (byte b in data)
            {
                argPacket[argIndex++] = b;
            }
        }

        private void Serialize_Video(byte[] argPacket, ref int argIndex)
        {
            Serialize_Byte(argPacket, ref argIndex, (byte)Video_Codec);
            Serialize_Byte(argPacket, ref argIndex, Video_X);
            Serialize_Byte(argPacket, ref argIndex, Video_Y);
        }
        #endregion

        public byte[] Serialize()
        {
            // The buffer is always 1024 bytes, whatever the code, and unwritten bytes stay zero.
            byte[] packetArray = new byte[1024];
            int i = 0;

            Serialize_Byte(packetArray, ref i, ID);//ID

            Serialize_Guid(packetArray, ref i, SourceGuid);
            Serialize_Guid(packetArray, ref i, TargetGuid);

            Serialize_Byte(packetArray, ref i, (byte)Code);

            // Codes other than Video write nothing after the code byte.
            switch (Code)
            {
                case Codes.Video:
                    Serialize_Video(packetArray, ref i);
                    break;
            }

            return packetArray;
        }

        #region Deserialize

        private static byte Deserialize_Byte(byte[] argPacket, ref int argIndex)
        {
            return argPacket[argIndex++];
        }

        /// <summary>
        /// Reads 16 bytes from argIndex; a buffer shorter than argIndex + 16 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static Guid Deserialize_Guid(byte[] argPacket, ref int argIndex)
        {
            byte[] ret = new byte[16];
            for (int i = 0; i < 16; i++)
                ret[i] = argPacket[argIndex++];

            return new Guid(ret);
        }

        public void Deserialize_Video(byte[] argPacket, ref int argIndex)
        {
            Video_Codec = (VideoCodecs)Deserialize_Byte(argPacket, ref argIndex);
            Video_X = Deserialize_Byte(argPacket, ref argIndex);
            Video_Y = Deserialize_Byte(argPacket, ref argIndex);
        }
        #endregion

        /// <summary>
        /// Reads fields at fixed offsets: ID at 0, source GUID at 1, target GUID at 17, code at 33,
        /// and the video fields at 34 to 36.
        /// </summary>
        public static Packet Deserialize(byte[] argPacket, int argPacketSize)
        {
            Packet ret = new Packet();

            int i = 0;
            ret.ID = Deserialize_Byte(argPacket, ref i);
            ret.SourceGuid = Deserialize_Guid(argPacket, ref i);
            ret.TargetGuid = Deserialize_Guid(argPacket, ref i);

            ret.Code = (Codes)Deserialize_Byte(argPacket, ref i);

            switch (ret.Code)
            {
                case Codes.Video:
                    ret.Deserialize_Video(argPacket, ref i);
                    break;
            }

            return ret;
        }
    }
}
