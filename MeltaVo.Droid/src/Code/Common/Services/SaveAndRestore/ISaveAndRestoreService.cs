/*
 * Contract for saving RestoredData asynchronously under a unique identifier, restoring it
 * synchronously, deriving identifiers from types, filtering bundle keys and converting restored
 * data into an MvxBundle.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MeltaVo.Droid.Code.Common.Services.SaveAndRestore
{
    public interface ISaveAndRestoreService
    {
        Task SaveForIdentifier(string uniqueIdentifier, RestoredData data);
        RestoredData RestoreForIdentifier(string uniqueIdentifier);
        string GetUniqueIdentifierForType(Type type);
        bool IsKeyWeWantToStore(string keyToCheck, string bundleKeyUniqueIdentifier);
        MvxBundle ExtractMvxBundleFromRestoredData(RestoredData restoredData);
    }
}
