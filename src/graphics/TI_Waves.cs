/*
 * Animates a grid mesh as waves each frame by shifting the height of its interior vertices. Update
 * subtracts each vertex's previous offset before adding the new one, so heights swing around their
 * rest positions instead of accumulating, then advances the phase by Speed.
 */
using UnityEngine;

namespace Assets.Scripts.graphics
{
    public class TI_Waves : MonoBehaviour
    {
        public float WavesHeight = 0.2f;
        public float Speed = .05f;
        public float Force = 0.1f;

        private float _buf;
        private float _iterator;
        private int _meshCounter;
        private Vector3[] _lastDy;
        private Mesh _mesh;

        void Awake()
        {
            _buf = 0f;
            _iterator = 0f;
            _meshCounter = 0;
            _mesh = GetComponent<MeshFilter>().mesh;
            // Previous offsets start at zero, so the first frame applies the full offset.
            _lastDy = new Vector3[_mesh.vertices.Length];
            for (int i = 0; i < _mesh.vertices.Length; i++)
                _lastDy[i] = new Vector3();
        }

        void Update()
        {
            // The grid is taken as 11 vertices wide: index 23 is row 2, column 1 (moves), while
            // index 21 is row 1, column 10 (edge, stays still).
            var cols_num = 11;
            var last_row_id = 10;
            var last_col_id = 10;
            var column_number = 0;
            var row_number = 0;

            var v = _mesh.vertices;
            var dy = new Vector3();
            while (_meshCounter < v.Length)
            {
                row_number = (int)Mathf.Ceil(_meshCounter / cols_num);
                column_number = _meshCounter % cols_num;
                // The vertex index is the phase, so neighbouring vertices sit one radian apart.
                _buf = _meshCounter;
                if (row_number == 0 || row_number >= last_row_id ||
                        column_number == 0 || column_number == last_col_id)
                {
                    dy = new Vector3();
                    v[_meshCounter] += dy;
                }
                else {
                    dy = new Vector3(0,
                        Mathf.Sin(Time.deltaTime + _buf + _iterator) *
                        WavesHeight *
                        Mathf.Cos((Time.deltaTime + _buf + _iterator) * Force));
                    v[_meshCounter] += dy - _lastDy[_meshCounter];
                }

                _lastDy[_meshCounter] = dy;
                _meshCounter++;
            }

            _mesh.vertices = v;
            _mesh.RecalculateBounds();

            // Resets the shared counter so the next frame walks every vertex again.
            _meshCounter = 0;
            _iterator += Speed;
        }
    }
}
