using System;

/// <summary>
/// Raises updateRenderers with a byte value to notify renderer subscribers.
/// </summary>
public interface WangTileSubject
{
    event Action<byte> updateRenderers;
}
