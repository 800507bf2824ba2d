/*
 * Extension method that wraps a stream in qdqhe so writes are tracked against a node; a stream
 * that already is a qdqhe is returned as it is, and the node and content passed in are then
 * ignored.
 */
using System;
using System.IO;

namespace jalleza
{
    internal static class jeidr
    {
        public static Stream cdegx(this Stream originalStream, shntl vfsNode, Rebex.IO.FileSystem.NodeContent content)
        {
            if (originalStream == null)
                throw new ArgumentNullException(nameof(originalStream));
            if (vfsNode == null)
                throw new ArgumentNullException("vfsNode");
            qdqhe cachedFileStream = originalStream as qdqhe;
            if (!(originalStream is qdqhe))
                cachedFileStream = new qdqhe(originalStream, content, vfsNode);
            return cachedFileStream;
        }
    }
}
