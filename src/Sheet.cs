/*
 * Lays out a table as columns of pooled cells, filled row by row through a shared counter: each
 * Add call puts its cell in regularColumns[cells % regularColumns.Count] and increments cells.
 * Setup clears and adds the row-label column. All AddColumn calls must come before the first
 * AddRow, since adding a column changes the modulus. Finish then pads with empty columns and rows,
 * and divider columns never receive cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sheet : MonoBehaviour
{
    [Header("Settings")]
    public string emptyColumnHeaderCellContents = "               ";
    public string emptyRowHeaderCellContents = "";
    public int columnsExtra = 10;
    public int rowsExtra = 20;

    [Header("State")]
    public List<BaseColumn> allColumns;
    public List<RegularColumn> regularColumns;
    [ReadOnly]
    public int cells;
    [ReadOnly]
    public int rowCount;


    [Header("Prefabs")]
    public RegularColumn columnPrefab;
    public DividerColumn columnDividerPrefab;

    public void Setup()
    {
        Clear();
        AddColumn().Setup(LocalizationTag.NONE);
    }

    public void Finish()
    {
        // add empty cells to have all rows equal length
        for (int columnIndex = 0; columnIndex < columnsExtra; columnIndex++)
        {
            // Each padding column gets its header plus rowCount empty cells, which keeps cells a
            // multiple of the column count. With 6 columns and 5 rows, cells is 36; one more
            // column adds 1 + 5, giving 42 = 7 × 6, so the next AddRow still lands in column 0.
            AddColumn().Setup(emptyColumnHeaderCellContents);

            var column = regularColumns.last();
            for (int i = 0; i < rowCount; i++)
            {
                cells++;
                column.AddEmptyCell();
            }
        }

        // add empty rows for room for non visible cells
        for (int rowIndex = 0; rowIndex < rowsExtra; rowIndex++)
        {
            AddRow().Setup(emptyRowHeaderCellContents);

            // A padding row is its label from AddRow plus one empty cell for every other regular
            // column.
            for (int i = 0; i < regularColumns.Count - 1; i++)
            {
                AddEmptyCell();
            }
        }
    }

    public void Clear()
    {
        foreach (var column in regularColumns)
            column.Clear();
        Pool.putChildren(this);
        allColumns.Clear();
        regularColumns.Clear();
        cells = 0;
        rowCount = 0;
    }

    public HeaderCell AddRow()
    {
        rowCount++;
        return regularColumns[(cells++) % regularColumns.Count].AddHeaderCell();
    }

    public IconCell AddIconCell()
    {
        return regularColumns[(cells++) % regularColumns.Count].AddIconCell();
    }
    
    public NumberCell AddNumberCell()
    {
        return regularColumns[(cells++) % regularColumns.Count].AddNumberCell();
    }

    public TextCell AddTextCell()
    {
        return regularColumns[(cells++) % regularColumns.Count].AddTextCell();
    }

    public void AddEmptyCell()
    {
        regularColumns[(cells++) % regularColumns.Count].AddEmptyCell();
    }

    public HeaderCell AddColumn()
    {
        var column = Pool.get(this, columnPrefab);
        allColumns.Add(column);
        regularColumns.Add(column);
        // Counting the header keeps cells equal to the column count before any row, so the first
        // AddRow lands in column 0.
        cells++;
        return column.AddHeaderCell();
    }

    public void AddColumnDivider()
    {
        var column = Pool.get(this, columnDividerPrefab);
        allColumns.Add(column);
    }
}
