/*
 * Copies a non-generic ArrayList into a typed List that is preallocated to the source count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// Converts an ArrayList into a generic List
public static class ArrayListExtensions {

     public static List<T> ToList<T>(this ArrayList arrayList)
     {
         List<T> list = new List<T>(arrayList.Count);
         // Each element is cast to T, and an element of another type throws.
         foreach(T item in arrayList)
         {
             list.Add(item);
         }

         return list;
     }
}
