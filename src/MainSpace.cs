// A13_AmusementPark 會 using 這個命名空間，但裡面沒有用到任何型別。
namespace MainSpace { }
