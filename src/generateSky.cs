/*
 * Animates a square sky mesh whose heights drift between random height maps. FillMap keeps the old
 * heights in lastMap, rolls new random heights on the border of highMap and fills the interior by
 * blending border values. Update then lerps every vertex height from lastMap to highMap as
 * timerToGenerate climbs toward secToGenerate, and rolls a new map each time the ratio reaches 1.
 * The mesh's vertices must be laid out row by row, with at least gridSize * gridSize of them,
 * since vertex index i * gridSize + j takes height [i, j].
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(MeshFilter))]

public class generateSky : MonoBehaviour
{

    private MeshFilter filter;
    private List<Vector3> vertex;

    /// <summary>
    /// Target heights; only the border cells are random, and the interior is rebuilt from them on
    /// every fill.
    /// </summary>
    private float[,] highMap;
    /// <summary>
    /// Heights shown at the start of each transition, copied from highMap just before it is
    /// refilled.
    /// </summary>
    private float[,] lastMap;
    private float[,] XInterpolation;
    private float[,] YInterpolation;

    [Header("Tempo em segundos")]
    public float secToGenerate;
    private float timerToGenerate;

    private float distanceFactorLeft;
    private float distanceFactorRight;
    private float bilinearValueLeft;
    private float bilinearValueRight;

    [Tooltip("Tem de ser quadrado (valor tem de ser impar)")]
    [Header("Tamanho do plano do ceu")]
    public int gridSize = 100;

    [Header("Variaçao de altura ceu")]
    public float minHigh = -20;
    [Header("Variaçao de altura ceu")]
    public float maxHigh = 20;


    // Use this for initialization
    void Awake()
    {
        highMap = new float[gridSize, gridSize];
        lastMap = new float[gridSize, gridSize];
        filter = GetComponent<MeshFilter>();
        FillMap();
        Generate();
    }

    // Update is called once per frame
    void Update()
    {
        // When the ratio reaches 1 the timer goes back to 0 and lastMap becomes the map just
        // reached, so the lerp factor restarts at 0 on the same heights and the sky does not jump.
        if (timerToGenerate / secToGenerate >= 1)
        {
            timerToGenerate = 0;
            FillMap();
        }
        else
        {
            timerToGenerate += Time.deltaTime;
        }
        UpdateMesh();
    }

    void UpdateMesh()
    {
        vertex.Clear();
        vertex = filter.mesh.vertices.ToList();
        int vertexIndex = 0;
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                vertex[vertexIndex] = new Vector3(vertex[vertexIndex].x, Mathf.Lerp(lastMap[i,j], highMap[i, j],timerToGenerate/secToGenerate), vertex[vertexIndex].z);
                vertexIndex++;
            }
        }

        filter.mesh.SetVertices(vertex);
    }

    void FillMap()
    {
        lastMap = (float[,])highMap.Clone();
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                if (i == 0 || i == gridSize - 1 || j == 0 || j == gridSize - 1)
                {
                    highMap[i, j] = Random.Range(minHigh, maxHigh);
                }
            }
        }

        XInterpolation = (float[,])highMap.Clone();
        YInterpolation = (float[,])highMap.Clone();


        for (int i = 1; i < gridSize - 1; i++)
        {
            for (int j = 1; j < gridSize - 1; j++)
            {
                // Smoothstep weights 3t²-2t³ of the distance to each border; the two always add up
                // to 1. With gridSize 100 and j 25, t is 0.25, the right weight 0.15625 and the
                // left 0.84375.
                distanceFactorRight = (j) / (float)(gridSize);
                distanceFactorLeft = (1 - distanceFactorRight);
                bilinearValueLeft = -2 * Mathf.Pow(distanceFactorLeft,3) + 3 * Mathf.Pow(distanceFactorLeft,2);
                bilinearValueRight = -2 * Mathf.Pow(distanceFactorRight,3) + 3 * Mathf.Pow(distanceFactorRight,2);
                YInterpolation[i, j] = bilinearValueLeft * highMap[i, 0] + bilinearValueRight * highMap[i, gridSize - 1];

            }
        }

        for (int j = 1; j < gridSize - 1; j++)
        {
            for (int i = 1; i < gridSize - 1; i++)
            {
                distanceFactorRight = (i) / (float)(gridSize);
                distanceFactorLeft = (1 - distanceFactorRight);
                bilinearValueLeft = -2 * Mathf.Pow(distanceFactorLeft, 3) + 3 * Mathf.Pow(distanceFactorLeft, 2);
                bilinearValueRight = -2 * Mathf.Pow(distanceFactorRight, 3) + 3 * Mathf.Pow(distanceFactorRight, 2);
                XInterpolation[i, j] = bilinearValueLeft * highMap[0, j] + bilinearValueRight * highMap[gridSize - 1, j];

            }
        }

        for (int i = 1; i < gridSize - 1; i++)
        {
            for (int j = 1; j < gridSize - 1; j++)
            {
                // Each interior height averages the row-wise and column-wise blends of the two
                // opposite borders.
                highMap[i, j] = (XInterpolation[i, j] + YInterpolation[i, j]) / 2;
            }
        }

    }

    void Generate()
    {
        vertex = filter.mesh.vertices.ToList();
        int vertexIndex = 0;
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                vertex[vertexIndex] = new Vector3(vertex[vertexIndex].x, highMap[i, j], vertex[vertexIndex].z);
                vertexIndex++;
            }
        }

        filter.mesh.SetVertices(vertex);
        // Second fill makes the map just written to the mesh the starting point of the first
        // animated transition.
        FillMap();
    }
}
