/*
 * Keeps a set of unordered vertex triples, so the same three vertices in any order count as one
 * triangle. Define orders a triangle's vertices by hash code, which gives equal triangles the same
 * field order for Equals and GetHashCode. Triangle objects come from ObjectPool, and the temporary
 * keys used by Remove and Exists go back to it, as do the stored ones on Clear. Triangulate writes
 * the set out as a flat vertex list, with winding set by a caller-supplied orientation test. Tuple
 * is a plain serializable pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine;

public class Triangles<T> {
    /// <summary>
    /// Lookup key and result reused by Exists across calls instead of locals.
    /// </summary>
    Triangle tester;
    bool existsResult;
    HashSet<Triangle> triangles = new HashSet<Triangle>();

    void PoolTriangle(Triangle t) {
        t.Clear();
        ObjectPool<Triangle>.Put(t);
    }

    public void Add(T v1, T v2, T v3) {
        triangles.Add(ObjectPool<Triangle>.Get().Define(v1, v2, v3));
    }

    public bool AddUnique(T v1, T v2, T v3) {
        // Returns true only when no equal triangle was already in the set.
        Triangle newTriangle = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        if (!triangles.Contains(newTriangle)) {
            triangles.Add(newTriangle);
            return true;
        }
        return false;
    }

    public bool Remove(T v1, T v2, T v3) {
        // A temporary key is built only for the lookup, then pooled; the set matches it to the
        // stored triangle through Equals.
        Triangle newTriangle = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        bool removed = triangles.Remove(newTriangle);
        PoolTriangle(newTriangle);
        return removed;
    }

    /// <summary>
    /// The parameter shadows the field, so this.triangles is the set and triangles is the output
    /// list. When the test says clockwise, the first two vertices are swapped to flip the winding.
    /// Output order follows HashSet iteration.
    /// </summary>
    public void Triangulate(List<T> triangles, Func<T, T, T, bool> isCounterClockwise) {
        foreach(Triangle t in this.triangles) {
            if (isCounterClockwise(t.v1, t.v2, t.v3)) {
                triangles.Add(t.v1);
                triangles.Add(t.v2);
                triangles.Add(t.v3);
            }
            else {
                triangles.Add(t.v2);
                triangles.Add(t.v1);
                triangles.Add(t.v3);
            }
        }
    }

    public bool Exists(T v1, T v2, T v3) {
        tester = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        existsResult = triangles.Contains(tester);
        PoolTriangle(tester);
        return existsResult;
    }

    public void Clear() {
        // Every stored triangle goes back to the pool before the set is emptied.
        foreach (Triangle t in triangles) PoolTriangle(t);
        triangles.Clear();
    }

    /// <summary>
    /// A separate pooled type exists for each T, since Triangle is nested in the generic class.
    /// </summary>
    private class Triangle {
        public T v1;
        public T v2;
        public T v3;

        static void FillTrianglePool(int count) {
            for (int i = 0; i < count; i++) {
                ObjectPool<Triangle>.Put(new Triangle());
            }
        }

        /// <summary>
        /// The first pooled Get finds no filler, so it builds one Triangle through Activator, which
        /// runs this constructor. Later empty-pool Gets then refill 64 at a time.
        /// </summary>
        static Triangle() {
            ObjectPool<Triangle>.SetPoolFiller(FillTrianglePool);
        }
        
        public Triangle Define(T v1, T v2, T v3) {
            // Example: hashes 5, 9 and 2. The first swap gives 2, 9, 5, the second gives 2, 5, 9,
            // and the third leaves them, so the hashes end up ascending. Equal hashes keep their
            // given order.
            int h1 = v1.GetHashCode();
            int h2 = v2.GetHashCode();
            int h3 = v3.GetHashCode();
            if (h3 < h1)
            {
                swap(ref h1, ref h3);
                swap(ref v1, ref v3);
            }
            if (h3 < h2)
            {
                swap(ref h2, ref h3);
                swap(ref v2, ref v3);
            }
            if (h2 < h1)
            {
                swap(ref h1, ref h2);
                swap(ref v1, ref v2);
            }
            this.v1 = v1;
            this.v2 = v2;
            this.v3 = v3;
            return this;
        }

        static void swap<V>(ref V a, ref V b) {
            V temp = a;
            a = b;
            b = temp;
        }

        public void Clear() {
            v1 = default(T);
            v2 = default(T);
            v3 = default(T);
        }

        public override int GetHashCode() {
            int h1 = v1.GetHashCode();
            int h2 = v2.GetHashCode();
            int h3 = v3.GetHashCode();
            // Weights of 1, 13 and 109 on the ordered hashes make the hash depend on position,
            // which is consistent because Define fixes the order.
            return h1 + h2 * 13 + h3 * 109;
        }

        public override bool Equals(object obj) {
            if (obj is Triangle) {
                if (obj == null) {
                    return false;
                }
                Triangle o = (Triangle)obj;
                // Comparing field by field works only because both triangles went through Define
                // and share the same vertex order.
                return this.v1.Equals(o.v1) && this.v2.Equals(o.v2) && this.v3.Equals(o.v3);
            }
            return false;
        }
    }
}

[Serializable]
public class Tuple<T, R> {
    public T one;
    public R two;

    public Tuple(T one, R two) {
        this.one = one;
        this.two = two;
    }
    /// <summary>
    /// Parameterless constructor leaves both items at their defaults.
    /// </summary>
    public Tuple() {
        one = default(T);
        two = default(R);
    }
}
