/*
 * Pairs one library file's header with its block definitions; both start empty so the file reader
 * can fill them in place.
 */
namespace DrawControl.BlocksLibrary
{
    /// <summary>
    /// Header, blocks description and includes
    /// </summary>
    public class LibraryData
    {
        public BlocksLibraryHeader LibraryHeader { get; set; }
        public BlocksDataContainer BlocksDefinitions {  get; set; }

        public LibraryData()
        {
            LibraryHeader = new BlocksLibraryHeader();
            BlocksDefinitions = new BlocksDataContainer();
        }
    }
}
