/*
 * Builds layout Grids whose rows and columns all size to their content, by appending Auto
 * definitions to a new or existing Grid.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SyviDex.Common
{
    public class ControlHelp
    {
        /// <summary>
        ///     添加Grid行
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="targetGrid"></param>
        public static void AddRowDefinitionsOfGrid(int rowCount, Grid targetGrid)
        {
            // A count of zero or less, or a null grid, does nothing; definitions already present
            // are kept, and the new ones are appended after them.
            if (rowCount > 0 && targetGrid != null)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    // Auto height makes each row as tall as its tallest child.
                    RowDefinition def = new RowDefinition() { Height = GridLength.Auto };
                    targetGrid.RowDefinitions.Add(def);
                }
            }
        }

        /// <summary>
        ///     添加Grid列
        /// </summary>
        /// <param name="colCount"></param>
        /// <param name="targetGrid"></param>
        public static void AddColumnDefinitionsOfGrid(int colCount, Grid targetGrid)
        {
            if (colCount > 0 && targetGrid != null)
            {
                for (int i = 0; i < colCount; i++)
                {
                    // Auto width makes each column as wide as its widest child.
                    ColumnDefinition def = new ColumnDefinition() { Width = GridLength.Auto };
                    targetGrid.ColumnDefinitions.Add(def);
                }
            }
        }

        /// <summary>
        ///     创建排版的Grid控件
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        public static Grid CreateGrid(int rowCount, int colCount)
        {
            // For example, CreateGrid(2, 3) gives two Auto rows and three Auto columns, while
            // CreateGrid(0, 0) gives a grid with no definitions, which lays out as a single cell.
            Grid grid = new Grid();
            if (rowCount > 0)
            {
                AddRowDefinitionsOfGrid(rowCount, grid);
            }
            if (colCount > 0)
            {
                AddColumnDefinitionsOfGrid(colCount, grid);
            }
            return grid;
        }
    }
}
