/*
 * Weighted random selection over any sequence of IWeighted items. A value is drawn between zero
 * and the total weight, and the method walks the items, subtracting each weight until the value
 * falls inside one. Overloads can work out the total and report the chosen index. The ones without
 * a total go through the sequence twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WeightedListExtensions {

    public static float TotalWeight<T>( this IEnumerable<T> list ) where T : IWeighted {
        float totalWeight = 0;
        foreach( T item in list ) {
            totalWeight += item.weightValue;
        }

        return totalWeight;
    }

    public static T RandomWeightedValue<T>( this IEnumerable<T> list ) where T : IWeighted {
        return list.RandomWeightedValue( list.TotalWeight() );
    }

    public static T RandomWeightedValue<T>( this IEnumerable<T> list, float totalWeight ) where T : IWeighted {
        int index;
        return list.RandomWeightedValue( totalWeight, out index );
    }

    public static T RandomWeightedValue<T>( this IEnumerable<T> list, out int index ) where T : IWeighted  {
        return list.RandomWeightedValue( list.TotalWeight(), out index );
    }

    public static T RandomWeightedValue<T>( this IEnumerable<T> list, float totalWeight, out int index ) where T : IWeighted {
        // Passing a precomputed total saves one pass, but it must equal the items' real weight sum
        // for the odds to be right.
        float value = UnityEngine.Random.Range( 0, totalWeight );

        index = 0;
        
        foreach( T item in list ) {
            // Example with weights 1 and 3 and a draw of 2.5: the first item fails, the value
            // becomes 1.5, and the second item is returned with index 1.
            if( value < item.weightValue ) {
                return item;
            } else {
                value -= item.weightValue;
                index += 1;
            }
        }
        
        // This is reached only when the walk runs out of items, for example with an empty list or
        // a total larger than the real sum. The index then equals the item count.
        return default(T);
    }
        

}
