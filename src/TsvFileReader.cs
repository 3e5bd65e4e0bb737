/*
 * Loads a tab-separated text asset from Resources/TsvData into a list of rows, each row a list of
 * trimmed cell strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Tsv ファイルリーダー
/// </summary>
public class TsvFileReader
{
    // TSV データパス
    private const string DEF_PATH = "TsvData/";

    // 指定文字
    private const char DEF_SPLITCHAR = '\t';

    // コンストラクタ
    public TsvFileReader(){
    }

    /// <summary>
    /// Tsvファイル読み込み
    /// </summary>
    /// <param name="filename">ファイル名</param>
    /// <param name="dat">テーブル参照キー</param>
    public void ReadTsvFile(string filename, ref List<List<string>> dat){

		// A null list is replaced and handed back through ref; an existing list is cleared and
		// refilled, so the caller's reference stays valid.
		if(dat != null){
			dat.Clear();
		}else{
			dat = new List<List<string>>();
		}

        //tsvファイル読み込み
        TextAsset data  = Resources.Load(DEF_PATH + filename) as TextAsset;
        StringReader sr = new StringReader(data.text);

        while(sr.Peek() != -1){
            List<string> list = new List<string>();
            //1行読み込み
            string line = sr.ReadLine();
            //Tab区切りで格納
            string[] cells = line.Split(DEF_SPLITCHAR);

            // Empty cells are kept: the line a, tab, space b space, tab gives "a", "b" and "", and
            // a blank line gives one empty cell.
            foreach(string cell in cells){
                //リストに入れる
                list.Add(cell.Trim());
            }
            dat.Add(list);
        }
        sr.Close();
    }
}
