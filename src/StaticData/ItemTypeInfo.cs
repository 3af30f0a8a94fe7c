/*
 * Builds an item type from a CSV row: an id, a name, and then a factory code that picks a Create
 * method to read the remaining columns. The chosen factory is kept, and CreateCommandObject hands
 * each use of the item to it to get a command.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    public class ItemTypeInfo
    {
        public readonly int id;
        public readonly string name;

        private readonly ItemCommandFactory factory;

        public ItemTypeInfo(CsvRow row)
        {
            var j = 0;

            id = row.GetInt(j++);
            name = row.GetString(j++);

            var factoryType = row.GetInt(j++);

            // Passing j by ref lets each factory consume its own number of columns; a code outside
            // 0 to 4 throws KeyNotFoundException during loading.
            factory = createFactory[factoryType](row, ref j);
        }

        public Command CreateCommandObject(string itemUid, Tile.Owner owner, EquippedItem userParam)
        {
            return factory.Generate(itemUid, owner, userParam);
        }

        static readonly Dictionary<int, CreateFactoryFunc> createFactory = new Dictionary<int, CreateFactoryFunc>()
        {
            { 0, RemoverItemFactory.Create },
            { 1, LollipopItemFactory.Create },
            { 2, SwapItemFactory.Create },
            { 3, ChangeBlockItemFactory.Create },
            { 4, SlingshotItemFactory.Create }
        };

        private delegate ItemCommandFactory CreateFactoryFunc(CsvRow row, ref int i);
    }
}
