/*
 * A disposable presenter that takes show or hide requests, each optionally tagged with a token,
 * and can reset.
 */
using System;

namespace MileFen.Core.Definitions.Molecules.Loaders;

public interface IBlockingLoaderPresenter: IDisposable
{
    void Request(bool show, string token = "");
    void Reset();
}
