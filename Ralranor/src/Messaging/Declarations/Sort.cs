/*
 * Sorts an object array indirectly: the input stays in place and a permutation of its indices
 * comes back, smallest value first. Elements are compared through GetCompareResult, which handles
 * only pairs of string, int, bool or DateTime and otherwise throws InvalidOperationException.
 * Quicksort keeps its working arrays in static fields, so it sets them up before SortQuick runs.
 * InvertList turns an ascending permutation into a descending one.
 */
using System;
using System.Collections.Generic;

namespace Ralranor.Messaging.Declarations
{
  public class Sort
  {
    #region Variable declarations

    private static Random m_Random = new Random();
    private static int[] m_IntegerList;
    private static int[] m_HelpList;
    private static object[] m_ObjectList;

    #endregion

    #region CompareResult

    private static int GetCompareResult(object a, object b)
    {
      if (a is string && b is string)
        return ((string) a).CompareTo((string) b);
      if (a is int && b is int)
        return ((int) a).CompareTo((int) b);
      if (a is bool && b is bool)
        return ((bool)a).CompareTo((bool)b);
      if (a is DateTime && b is DateTime)
        return ((DateTime)a).CompareTo((DateTime)b);
      throw new InvalidOperationException("Vergleich ist nicht implementiert!\r\n" + a.GetType().FullName.ToString());
    }

    #endregion
    #region SortQuick

    private static void SortQuick(int startIndex, int stopIndex)
    {
      if (startIndex >= stopIndex)
        return;

      // Pivotelement aus halbwegs gut geeigneten raussuchen
      m_IntegerList.CopyTo(m_HelpList, 0);

      // Random.Next excludes its upper bound, so stopIndex itself is never chosen as the pivot.
      int pivotIndex = m_Random.Next(startIndex, stopIndex);
      object pivot = m_ObjectList[m_IntegerList[pivotIndex]];

      // Elements comparing exactly 1 against the pivot fill m_HelpList downward from stopIndex,
      // and the rest fill it upward from startIndex; the pivot lands in the gap at counter_up.
      // Example: values {3,1,2} with pivotIndex 1 give [1,2,0], then the upper part (1,2) becomes
      // [1,2,0] again, which is the values 1,2,3.
      int counter_pivot_up = startIndex;
      int counter_up = startIndex;
      int counter_pivot_down = stopIndex;
      int counter_down = stopIndex;

      while (counter_pivot_up < pivotIndex)
      {
        if (GetCompareResult(m_ObjectList[m_IntegerList[counter_pivot_up]], pivot) == 1)
        {
          m_HelpList[counter_pivot_down] = m_IntegerList[counter_pivot_up];
          counter_pivot_down--;
        }
        else
        {
          m_HelpList[counter_up] = m_IntegerList[counter_pivot_up];
          counter_up++;
        }
        counter_pivot_up++;
      }

      while (counter_down > pivotIndex)
      {
        if (GetCompareResult(m_ObjectList[m_IntegerList[counter_down]], pivot) == 1)
        {
          m_HelpList[counter_pivot_down] = m_IntegerList[counter_down];
          counter_pivot_down--;
        }
        else
        {
          m_HelpList[counter_up] = m_IntegerList[counter_down];
          counter_up++;
        }
        counter_down--;
      }

      m_HelpList[counter_up] = m_IntegerList[pivotIndex];

      // The earlier copy into m_HelpList keeps indices outside startIndex..stopIndex unchanged
      // when this copy writes everything back.
      m_HelpList.CopyTo(m_IntegerList, 0);

      SortQuick(startIndex, counter_up - 1);
      SortQuick(counter_up + 1, stopIndex);
    }

    /// <summary>
    /// Sortiert mit Quickstore
    /// </summary>
    /// <param name="objList"></param>
    /// <returns></returns>
    public static int[] Quicksort(object[] objList)
    {
      m_IntegerList = new int[objList.Length];
      for (int i = 0; i < objList.Length; i++)
      {
        m_IntegerList[i] = i;
      }

      m_ObjectList = objList;
      m_HelpList = new int[m_ObjectList.Length];
      // An empty array gives stopIndex -1, so SortQuick returns at once and the result is empty.
      SortQuick(0, objList.Length - 1);

      return m_IntegerList;
    }

    #endregion

    public static int[] BubbleSort(object[] objectList)
    {
      bool finished = false;
      int[] outputList = new int[objectList.Length];

      try
      {
        int tmpInt;

        for (int i = 0; i < objectList.Length; i++)
        {
          outputList[i] = i;
        }

        // Passes repeat until one makes no swap. Because only a strictly greater result swaps,
        // equal values keep their input order.
        while (finished == false)
        {
          finished = true;
          for (int z = 0; z < objectList.Length - 1; z++)
          {
            if (GetCompareResult(objectList[outputList[z]], objectList[outputList[z + 1]]) > 0)
            {
              tmpInt = outputList[z];
              outputList[z] = outputList[z + 1];
              outputList[z + 1] = tmpInt;
              finished = false;
            }
          }
        }
        return outputList;
      }
      catch (InvalidCastException)
      {
        return null;
      }
    }

    #region InvertList

    /// <summary>
    /// Example: [1,2,0] becomes [0,2,1].
    /// </summary>
    public static int[] InvertList(int[] list)
    {
      int[] newList = new int[list.Length];

      for (int i = 0; i < list.Length; i++)
        newList[list.Length - 1 - i] = list[i];

      return newList;
    }

    #endregion
  }
}
