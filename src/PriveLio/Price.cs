/*
 * Serializable pair of a name and a price id string.
 */
using UnityEngine;
using System;

namespace PriveLio
{
    [System.Serializable]
    public class Price
    {
        public string       name;
        public string       priceID;      // price_id
    }

}
