using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the id table once in Awake; both getters read from data, so they must not be called before
/// Awake has run.
/// </summary>
public class UserNameData : MonoBehaviour
{
    public TextAsset idCSV; // 유저 아이디 CSV

    // 유저 아이디가 들어가 있는 배열
    List<Dictionary<string, object>> data;

    //==========================================
    void Awake()
    {
        // 유저아이디 CSV 데이터 배열에 삽입
        data = CSVParsing.Read(idCSV);
        GetRandomUserName(10);
    }

    //==========================================
    // 랜덤으로 유저 아이디를 받아오는 메서드
    public string[] GetRandomUserName(int nameNum)
    {
        string[] rName = new string[nameNum];
        int[] randomNumList = new int[nameNum];
        int rNum = 0;
        bool isEqual = true;

        // 이름 갯수만큼 반복
        for (int i = 0; i < rName.Length; i++)
        {
            // 중복방지를 위해 조건체크 true로 리셋
            isEqual = true;
            // 중복이 없으면 false로 변경
            while (isEqual)
            {
                // 서로 다른 이름을 받아오기 위한 랜덤 인덱스 숫자
                rNum = Random.Range(0, data.Count);
                // 중복 검사
                isEqual = false;
                // Only indices picked earlier in this call are checked, so the returned names are
                // distinct; a nameNum larger than data.Count keeps this loop retrying forever.
                for (int j = 0; j < i; j++)
                {
                    // 중복체크
                    if (randomNumList[j] == rNum)
                    {
                        isEqual = true;
                    }
                }
            }
            // 중복체크 리스트에 삽입
            randomNumList[i] = rNum;
            // 배열에 최종으로 넣어준다.
            rName[i] = data[randomNumList[i]]["id"].ToString();
        }
        return rName;
    }

    //==========================================
    // 랜덤으로 유저 아이디를 받아오는 메서드
    public string GetRandomUserName()
    {
        // Unlike the array version, repeated calls can return the same id.
        string rName = "";
        int rNum;
        {
            // 랜덤 인덱스 숫자
            rNum = Random.Range(0, data.Count);
            // 배열에 최종으로 넣어준다.
            rName = data[rNum]["id"].ToString();
        }
        return rName;
    }
}
