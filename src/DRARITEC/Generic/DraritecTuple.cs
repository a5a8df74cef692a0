/*
 * Small immutable pair and triple holders: values are set only through a constructor and read back
 * as First, Second and Third. They are classes with no equality overrides, so two tuples holding
 * equal items are compared by reference and are not equal.
 */
namespace DRARITEC.Generic {
    public class DraritecTuple<T1, T2> {
        public DraritecTuple() {
            First = default(T1);
            Second = default(T2);
        }

        public DraritecTuple(T1 item1, T2 item2) {
            First = item1;
            Second = item2;
        }

        public T1 First { get; private set; }
        public T2 Second { get; private set; }
    }

    public class DraritecTuple<T1, T2, T3> {
        public DraritecTuple() {
            First = default(T1);
            Second = default(T2);
            Third = default(T3);
        }

        public DraritecTuple(T1 item1, T2 item2, T3 item3) {
            First = item1;
            Second = item2;
            Third = item3;
        }

        public T1 First { get; private set; }
        public T2 Second { get; private set; }
        public T3 Third { get; private set; }
    }

    /// <summary>
    /// New lets the compiler infer the item types from its arguments, so call sites need not write
    /// them out.
    /// </summary>
    public static class DraritecTuple {
        public static DraritecTuple<T1, T2> New<T1, T2>(T1 item1, T2 item2) {
            return new DraritecTuple<T1, T2>(item1, item2);
        }

        public static DraritecTuple<T1, T2, T3> New<T1, T2, T3>(T1 item1, T2 item2, T3 item3) {
            return new DraritecTuple<T1, T2, T3>(item1, item2, item3);
        }
    }
}
