/*
 * Holds a start and an end edge as bytes, set by the constructor or an initializer.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Models;

public class ShadowContainer
{
    public ShadowContainer(byte startEdge, byte endEdge)
    {
        StartEdge = startEdge;
        EndEdge = endEdge;
    }
    
    public byte StartEdge { get; init; }
    public byte EndEdge { get; init; }
}
