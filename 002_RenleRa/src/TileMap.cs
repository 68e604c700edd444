/*
 * A fixed-size grid that places rectangular items of content across several cells, with a running
 * count of empty cells. Callers usually look for a free spot with TryGetAvailableTilePosition,
 * which tries random positions, optionally limited by a TileMapRange. They then call Add to write
 * the item into every cell it covers. Lookups return the cell's item or content, and empty cells
 * give null or default(T). Positions come in as Vector2 and are cast to int, which truncates them.
 */
using UnityEngine;
using System;

public class TileMapItem<T> {

    public T content;
    
    /// <summary>
    /// This is the item's top-left cell, shared by every cell the item covers.
    /// </summary>
    public Vector2 basePosition;
    
    public Vector2 tileSize;
    
    public TileMapItem( T content, Vector2 basePosition, Vector2 tileSize ) {
      this.content = content;
      this.basePosition = basePosition;
      this.tileSize = tileSize;
    }
}

[Serializable]
public class TileMapRange {
    public enum RangeType {
        Inclusive,
        Exclusive
    }

    public TileMapRange( RangeType rangeType, Rangei rangeX, Rangei rangeY ) {
        this.rangeType = rangeType;
        this.rangeX = rangeX;
        this.rangeY = rangeY;
    }

    public RangeType rangeType;
    public Rangei rangeX;
    public Rangei rangeY;

    /// <summary>
    /// Inclusive accepts positions inside both Rangei ranges. Exclusive accepts exactly the
    /// positions outside that rectangle.
    /// </summary>
    public bool ValidTilePosition( Vector2 tilePosition ) {
        if( this.rangeType == RangeType.Inclusive ) {
            return rangeX.ContainsInclusive( (int)tilePosition.x ) && rangeY.ContainsInclusive( (int)tilePosition.y );
        } else {
            return !(rangeX.ContainsInclusive( (int)tilePosition.x ) && rangeY.ContainsInclusive( (int)tilePosition.y ));
        }
    }
}

public class TileMap<T> : System.Collections.IEnumerable {

    public TileMap( int width, int height ) {
        this.tiles = new TileMapItem<T>[ width, height ];
        this.numberOfEmptyTiles = width * height;
    }
    
    public TileMap( Vector2 tileMapSize )
        : this( (int)tileMapSize.x, (int)tileMapSize.y ) { }

    private static readonly int DefaultMaxPositionIterations = 2000;

    public bool TryGetAvailableTilePosition( Vector2 tileSize, out Vector2 availableTilePosition ) {
        return this.TryGetAvailableTilePosition( tileSize, out availableTilePosition, null, DefaultMaxPositionIterations );
    }
    
    public bool TryGetAvailableTilePosition( Vector2 tileSize, out Vector2 availableTilePosition, TileMapRange range ) {
        return this.TryGetAvailableTilePosition( tileSize, out availableTilePosition, range, DefaultMaxPositionIterations );
    }
    
    public bool TryGetAvailableTilePosition( Vector2 tileSize, out Vector2 availableTilePosition, TileMapRange allowedStartingRange, int maxNumberOfIterations ) {
        Vector2 position;
        int iterations = 0;
        bool found = false;
        do {
            // Random.Range with ints excludes its upper bound, so the item always fits inside the
            // grid. For a width of 10 and a tile width of 3, x runs from 0 to 7, and cells 7 to 9
            // are covered.
            position = new Vector2(
                UnityEngine.Random.Range( 0, this.width - ((int)tileSize.x - 1) ),
                UnityEngine.Random.Range( 0, this.height - ((int)tileSize.y -1) )
            );
            iterations++;
            // The range only limits the starting cell; the rest of the tile may extend past it.
            // Each try picks a fresh random position, so the same cell can be tried more than
            // once.
            if( ( allowedStartingRange == null || allowedStartingRange.ValidTilePosition( position ) ) && this.TileCanBePlacedAtPosition( position, tileSize ) ) {
                found = true;
                break;
            }
        } while( iterations < maxNumberOfIterations );
        
        // Failing after the maximum number of tries does not prove the grid is full. Random picks
        // can miss the few free spots.
        if( !found ) {
            Debugger.Log( "Error laying out tile, max number of iterations reached" );
            availableTilePosition = Vector3.zero;
            return false;
        }
        
        availableTilePosition = position;
        return true;
    }

    public bool TileCanBePlacedAtPosition( Vector2 tilePosition, Vector2 tileSize ) {
        for( int x = 0; x < (int)tileSize.x; x++ ) {
            for( int y = 0; y < (int)tileSize.y; y++) {
                int adjustedX = (int)tilePosition.x + x;
                int adjustedY = (int)tilePosition.y + y;
                // Bounds are checked before the array lookup, so a tile that overhangs the grid is
                // rejected instead of throwing.
                if( adjustedX >= width || adjustedX < 0 || adjustedY >= height || adjustedY < 0 ) {
                    return false;
                }
                if( ItemAtTilePosition( adjustedX, adjustedY ) != null ) {
                    return false;
                }
            }
        }
        return true;
    }

    public TileMapItem<T> ItemAtTilePosition( Vector2 position ) {
        return this.ItemAtTilePosition( (int)position.x, (int)position.y );
    }
    
    public TileMapItem<T> ItemAtTilePosition( int x, int y ) {
        return tiles[ x, y ];
    }

    public T ContentAtTilePosition( Vector2 position ) {
        return this.ContentAtTilePosition( (int)position.x, (int)position.y);
    }

    public T ContentAtTilePosition( int x, int y) {
        TileMapItem<T> tileItem = this.ItemAtTilePosition( x, y );
        if (tileItem == null) {
            return default(T);
        }
        return tileItem.content;
    }
    
    /// <summary>
    /// Add does not check bounds or free space. Callers should first confirm the spot with
    /// TileCanBePlacedAtPosition.
    /// </summary>
    public void Add( T tileObject, Vector2 tilePosition, Vector2 tileSize ) {
        for( int x = 0; x < tileSize.x; x++ ) {
            for ( int y = 0; y < tileSize.y; y++ ) {
                Vector2 position = new Vector2( tilePosition.x + x, tilePosition.y + y );
                // Only cells that were empty lower the empty count, so overwriting a cell leaves
                // the count right.
                if( this.ItemAtTilePosition( position ) == null ) {
                    this.numberOfEmptyTiles -= 1;
                } else {
                    Debugger.Log( "WARNING: Overwriting existing tile at " + position );
                }
                // Each covered cell gets its own TileMapItem, but they all hold the same content,
                // base position and size. A 2x2 tile at (3,4) therefore fills cells (3,4) to
                // (4,5), and each one records a base of (3,4).
                tiles[ (int)position.x, (int)position.y ] = new TileMapItem<T>( tileObject, tilePosition, tileSize );
            }
        }
    }

    /// <summary>
    /// Yields cells column by column, with x in the outer loop. Empty cells come out as null, and a
    /// multi-cell item appears once for each cell it covers.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator() {
        for( int x = 0; x < width; x++ ) {
            for( int y = 0; y < height; y++ ) {
                yield return this.ItemAtTilePosition( x, y );
            }
        }
    }

    public System.Collections.IEnumerator ContentEnumerator() {
        foreach( TileMapItem<T> item in this ) {
            yield return item == null ? default(T) : item.content;
        }
    }
    
    private TileMapItem<T>[,] tiles {
        get;
        set;
    }
    
    public int width {
        // The array's first dimension is width and its second is height, matching the tiles[x, y]
        // indexing used throughout.
        get { return tiles == null ? 0 : tiles.GetLength( 0 ); }
    }

    public int height {
        get { return tiles == null ? 0 : tiles.GetLength( 1 ); }
    }

    public Vector2 size {
        get { return new Vector2( this.width, this.height ); }
    }
    
    public int numberOfEmptyTiles {
        get;
        private set;
    }

}
