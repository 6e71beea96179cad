using System.Collections.Generic;
using System.IO;
using DrawControl.Blocks;
using QualaTix;

namespace DrawControl.BlocksLibrary
{
    public class BlocksDataContainer
    {
        public List<StructureAndActionData> BlockDefinitions { get; set; }
        public BlocksDataContainer ()
        {
            BlockDefinitions = new List<StructureAndActionData>();
        }

        /// <summary>
        /// lineNum is passed by reference and shared with the block reader, so error messages in
        /// both places refer to the same position in the file.
        /// </summary>
        public void ReadFromBlocksLibrary(StreamReader reader, ref int lineNum, string fileName, bool isUserDefined)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                ++lineNum;

                line = line.Trim();
                if (line == "/*")
                {
                    StructureAndActionData block = new StructureAndActionData();
                    // A definition is kept only when its reader returns true; otherwise it is
                    // dropped without an error.
                    if (block.ReadFromBlocksLibrary(reader, ref lineNum, fileName, isUserDefined))
                    {
                        BlockDefinitions.Add(block);
                    }
                }
                else if (!string.IsNullOrEmpty(line))
                {
                    throw new InvalidDataException(Local.Format(Local.BlocksDataContainer_InvalidLibraryFileFormat, "/*", lineNum - 1));
                }
            }

            ++lineNum;
        }
    }
}
