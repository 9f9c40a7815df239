/*
 * Holds one column of table cells. Each Add method takes a cell from Pool as a child of this
 * column and appends it to both lists, so allCells[i] and baseCells[i] are always the same cell,
 * in the order added. Clear returns the children to the pool and empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegularColumn : BaseColumn
{
    [Header("State")]
    public List<Transform> allCells = new List<Transform>();
    public List<BaseCell> baseCells = new List<BaseCell>();
    
    [Header("Prefabs")]
    public Transform dividerPrefab;
    public HeaderCell headerCellPrefab;
    public TextCell textCellPrefab;
    public IconCell iconCellPrefab;
    public NumberCell numberCellPrefab;
    public EmptyCell emptyCellPrefab;

    public void Clear()
    {
        Pool.putChildren(this);
        allCells.Clear();
        baseCells.Clear();
    }

    public HeaderCell AddHeaderCell()
    {
        var headerCell = Pool.get(this, headerCellPrefab);
        allCells.Add(headerCell.transform);
        baseCells.Add(headerCell);
        return headerCell;
    }

    public IconCell AddIconCell()
    {
        var iconCell = Pool.get(this, iconCellPrefab);
        allCells.Add(iconCell.transform);
        baseCells.Add(iconCell);
        return iconCell;
    }

    public TextCell AddTextCell()
    {
        var textCell = Pool.get(this, textCellPrefab);
        allCells.Add(textCell.transform);
        baseCells.Add(textCell);
        return textCell;
    }

    public NumberCell AddNumberCell()
    {
        var numberCell = Pool.get(this, numberCellPrefab);
        allCells.Add(numberCell.transform);
        baseCells.Add(numberCell);
        return numberCell;
    }

    /// <summary>
    /// Unlike the other Add methods, this returns nothing; Sheet uses it only for padding.
    /// </summary>
    public void AddEmptyCell()
    {
        var emptyCell = Pool.get(this, emptyCellPrefab);
        allCells.Add(emptyCell.transform);
        baseCells.Add(emptyCell);
    }
}
