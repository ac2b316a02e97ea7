// Stand-in for Firebase.Database. TODO: a client of stubs/Cloud.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => throw new NotImplementedException();
        public DatabaseReference GetReference(string path) => throw new NotImplementedException();
    }

    public class DatabaseReference
    {
        public string Key => throw new NotImplementedException();
        public DatabaseReference Child(string pathString) => throw new NotImplementedException();
        public DatabaseReference Push() => throw new NotImplementedException();
        public Task<DataSnapshot> GetValueAsync() => throw new NotImplementedException();
        public Task SetRawJsonValueAsync(string jsonValue) => throw new NotImplementedException();
        public Task SetValueAsync(object value) => throw new NotImplementedException();
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction) => throw new NotImplementedException();
    }

    public class DataSnapshot
    {
        public string Key => throw new NotImplementedException();
        public object Value => throw new NotImplementedException();
        public IEnumerable<DataSnapshot> Children => throw new NotImplementedException();
        public long ChildrenCount => throw new NotImplementedException();
        public string GetRawJsonValue() => throw new NotImplementedException();
    }

    public class MutableData
    {
        public object Value { get; set; }
    }

    public class TransactionResult
    {
        public static TransactionResult Success(MutableData resultData) => throw new NotImplementedException();
        public static TransactionResult Abort() => throw new NotImplementedException();
    }
}
